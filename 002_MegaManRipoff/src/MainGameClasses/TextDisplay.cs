using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A line of text on the heads-up display, drawn with a one-pixel shadow.
    /// </summary>
    class TextDisplay : IHudComponent
    {
        private static SpriteFont _font;

        private string _text;
        private Vector2 _position;
        private Color _textColour;
        private Color _shadowColour;

        public Vector2 Position { get { return _position; } }

        /// <summary>
        /// Creates a TextDisplay with white text and a black shadow.
        /// </summary>
        public TextDisplay(string text, Vector2 position)
            : this(text, position, Color.White, Color.Black)
        {
        }

        /// <summary>
        /// Creates a TextDisplay with the given text and shadow colours.
        /// </summary>
        public TextDisplay(string text, Vector2 position, Color textColour, Color shadowColour)
        {
            _text = text;
            _position = position;
            _textColour = textColour;
            _shadowColour = shadowColour;
        }

        /// <summary>
        /// Loads the font shared by every text display.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            _font = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(_font, _text, _position + Vector2.One, _shadowColour);
            spriteBatch.DrawString(_font, _text, _position, _textColour);
        }
    }
}
