/*
 * A 32 by 32 square of level scenery. All tiles share one texture, set through the write-only
 * static Texture before the first Draw. Hitbox truncates the position to whole pixels, and Draw
 * copies the 32 by 32 region of the texture that starts at the tile's texture origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ContraRipoff
{
    public class Tile
    {
        static Texture2D _texture;

        public static Texture2D Texture
        {
            set { _texture = value; }
        }

        Vector2 _position;
        Vector2 _textureOrigin;

        /// <summary>
        /// Level also uses this as the loop step to space tiles, so changing it moves tiles and
        /// resizes hitboxes together.
        /// </summary>
        public static int TILE_WIDTH = 32;
        public static int TILE_HEIGHT = 32;

        public Vector2 Position
        {
            get { return _position; }
        }

        public Vector2 Size
        {
            get { return new Vector2(TILE_WIDTH, TILE_HEIGHT); }
        }

        public Rectangle Hitbox
        {
            get { return new Rectangle((int)_position.X, (int)_position.Y, TILE_WIDTH, TILE_HEIGHT); }
        }

        public Tile(Vector2 position, Vector2 textureOrigin)
        {
            _position = position;
            _textureOrigin = textureOrigin;
        }

        public void Draw(SpriteBatch spriteBatch)
        { 
            spriteBatch.Draw(_texture, _position, new Rectangle((int)_textureOrigin.X, (int)_textureOrigin.Y, TILE_WIDTH, TILE_HEIGHT), Color.White);
        }
    }
}
