/*
 * Describes something with a read-only position that draws itself through a sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    interface IHudComponent
    {
        Vector2 Position { get; }

        void Draw(SpriteBatch spriteBatch);
    }
}
