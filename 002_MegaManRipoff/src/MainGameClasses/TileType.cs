/*
 * Defines the tile categories; None is zero, so it is the default value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    public enum TileType
    {
        None,
        Background,
        Solid,
        Ice
    }
}
