/*
 * Describes an object with a settable position and a read-only focus point.
 */
using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
    interface IFocusable
    {
        Vector2 Position { get; set; }
        Vector2 FocusPoint { get; }
    }
}
