using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MegaManRipoff.MainGameClasses
{
  public class Tile // a class that represents tiles in the game
  {
    public const int DEFAULT_WIDTH = 32; // constants that represent the default width and height of a tile
    public const int DEFAULT_HEIGHT = 32;

    public const float DEFAULT_FRICTION = 0.7f; // the friction of tiles by default

    static Texture2D _texture; // the texture of tiles

    protected Vector2 _position; // the position of the tile
    protected Rectangle _hitbox; // the hitbox of the tile

    protected Point _textureOrigin; // the origin of the area to draw in the tile texture

    protected float _friction; // the coefficient of friction of the tile

    protected bool _isSolid; // determines whether or not the tile is solid

    public Rectangle Hitbox
    {
      get { return _hitbox; }
    }

    public float Friction
    {
      get { return _friction; }
    }

    public bool IsSolid
    {
      get { return _isSolid; }
    }

    protected Tile(Vector2 position, Point textureOrigin) // initialize the tile with overridable variables with the default values
    {
      _position = position;
      _textureOrigin = textureOrigin;

      // The default hitbox is one full tile square placed at the tile's position.
      _hitbox = new Rectangle((int)_position.X, (int)_position.Y, DEFAULT_WIDTH, DEFAULT_HEIGHT);
    }

    protected Tile(Vector2 position, Point textureOrigin, Rectangle hitbox) // initialize the tile with overridable variables with custom overrides
    {
      _position = position;
      _textureOrigin = textureOrigin;

      // The custom hitbox is given relative to the tile, so it is shifted by the tile's position
      // to become a room coordinate; a hitbox at (0,16) on a tile at (64,32) ends up at (64,48).
      hitbox.Offset((int)_position.X, (int)_position.Y);
      _hitbox = hitbox;
    }

    /// <summary>
    /// The texture is static and shared by every tile, so this must run before any tile is drawn.
    /// </summary>
    public static void LoadContent(ContentManager content, string assetPath) // load the texture of tiles
    {
        _texture = content.Load<Texture2D>(assetPath);
    }

    public virtual void Draw(SpriteBatch spriteBatch) // draw the tile
    {
      // draw the texture at the position, within the texture origin area
      spriteBatch.Draw(_texture, _position, new Rectangle(_textureOrigin.X, _textureOrigin.Y, DEFAULT_WIDTH, DEFAULT_HEIGHT), Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.4f); // last var in Draw is layerdepth (closer to back)
    }
  }
}
