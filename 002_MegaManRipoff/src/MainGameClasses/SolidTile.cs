using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
  class SolidTile : Tile // a tile that has special physics applied to it
  {
    public SolidTile(Vector2 position, Point textureOrigin, Rectangle hitbox)
      : base(position, textureOrigin, hitbox)
    {
      // Only solid tiles set a friction; other tiles keep zero.
      _friction = DEFAULT_FRICTION;

      _isSolid = true;
    }
  }
}
