using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using MegaManRipoff.UI;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Darkens the paused level and shows a "Pause" title above a closable menu. The level adds
    /// the menu's items and handles its events.
    /// </summary>
    class PauseScreen
    {
        private const float OverlayOpacity = 0.5f;

        private readonly string _pauseText = "Pause";
        private readonly Vector2 _cursorOffset = new Vector2(-28, 9);

        private static SpriteFont _pauseFont;
        private static SpriteFont _menuFont;
        private static Texture2D _cursorTexture;
        private static Texture2D _overlayTexture;

        private Menu _menu;

        /// <summary>
        /// Gets the pause menu. It is closable, so Start closes it.
        /// </summary>
        public Menu Menu { get { return _menu; } }

        /// <summary>
        /// Creates a PauseScreen with an empty menu.
        /// </summary>
        public PauseScreen()
        {
            _menu = new Menu(_menuFont, _cursorTexture, _cursorOffset, true);
        }

        /// <summary>
        /// Loads the content shared by every pause screen. Must run before the first one is built.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            _pauseFont = content.Load<SpriteFont>(@"Fonts\SegoeUI");
            _menuFont = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");
            _cursorTexture = content.Load<Texture2D>(@"Images\Cursor");
            _overlayTexture = content.Load<Texture2D>(@"Images\Pixel");
        }

        public void Update(GameTime gameTime)
        {
            _menu.Update(gameTime);
        }

        /// <summary>
        /// Draws the pause screen in the 512 by 288 view.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The overlay is tinted black, so the colour of its texture does not matter.
            spriteBatch.Draw(_overlayTexture, new Rectangle(0, 0, Camera.ViewWidth, Camera.ViewHeight), Color.Black * OverlayOpacity);

            Vector2 pos = new Vector2(Camera.ViewWidth / 2 - _pauseFont.MeasureString(_pauseText).X / 2, 40);

            // The black copy offset by one pixel acts as a drop shadow behind the white text.
            spriteBatch.DrawString(_pauseFont, _pauseText, pos + Vector2.One, Color.Black);
            spriteBatch.DrawString(_pauseFont, _pauseText, pos, Color.White);

            _menu.Draw(spriteBatch);
        }
    }
}
