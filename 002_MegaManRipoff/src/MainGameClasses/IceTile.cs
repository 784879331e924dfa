/*
 * A solid tile whose Friction is fixed at 0.05; Metool copies a tile's friction while standing on
 * it.
 */
using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
    internal class IceTile : Tile
    {
        public IceTile(Vector2 position, Point textureOrigin, Rectangle hitbox)
            : base(position, textureOrigin, hitbox)
        {
            _friction = .05f;

            _isSolid = true;
        }
    }
}
