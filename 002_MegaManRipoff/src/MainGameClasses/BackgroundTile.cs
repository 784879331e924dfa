using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
  class BackgroundTile : Tile // a tile that has no physics applied to it (the player can pass through)
  {
    public BackgroundTile(Vector2 position, Point textureOrigin)
      : base(position, textureOrigin)
    {
      // Background tiles are never solid and are passed over by every collision check.
      _isSolid = false;
    }
  }
}
