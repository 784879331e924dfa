using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Shows the player's remaining lives on the heads-up display.
    /// </summary>
    class LivesCounter : IHudComponent
    {
        private static SpriteFont _font;

        private Vector2 _position;

        public Vector2 Position { get { return _position; } }

        /// <summary>
        /// Creates a LivesCounter.
        /// </summary>
        public LivesCounter(Vector2 position)
        {
            _position = position;
        }

        /// <summary>
        /// Loads the font shared by every lives counter.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            _font = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Lives is static, so the count is read fresh on every draw.
            string text = "Lives: " + Player.Lives;

            spriteBatch.DrawString(_font, text, _position + Vector2.One, Color.Black);
            spriteBatch.DrawString(_font, text, _position, Color.White);
        }
    }
}
