/*
 * Shows the victory screen: a song played once, a centred header, a block of shadowed text and one
 * menu item that returns to the title screen. Unlike the game-over screen, the menu exists from
 * the start because LoadContent builds it. Initialise must therefore run before LoadContent, so
 * that CreateMenu has the camera area it measures against. Update and Draw then assume _menu is
 * set, and the difficulty from the constructor is only carried through to the quit event.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using MegaManRipoff.UI;

using System;


using Microsoft.Xna.Framework.Input;

namespace MegaManRipoff.YouWinClasses
{
    class YouWinScreen : GameState
    {
        private GameDifficulty _gameDifficulty;

        private Camera _camera;

        private readonly string _headerText = "You Win!!";
        private SpriteFont _headerFont;

        private Song _music;
        /// <summary>
        /// Keeps PlayMusic from restarting the song each frame.
        /// </summary>
        private bool _hasPlayed;

        private Texture2D _youWinTexture;

        /// <summary>
        /// Drawn with _menuFont, at the line spacing set in LoadContent.
        /// </summary>
        private readonly string _disclaimerText = "Well done, you got the cake!! Your quest for" +
                                                   "\nadventure and your fight for everlasting peace" +
                                                   "\nhas been concluded by this incredibly elegant" +
                                                   "\nkill screen!! Now go home and enjoy your dessert!!" +
                                                   "\n\nNo, the second level is not finished. There would" +
                                                   "\nbe more to the game but I ran out of time </3" +
                                                   "\nThanks for playing!!";
        private  SpriteFont _menuFont;

        private  Texture2D _cursorTexture;
        /// <summary>
        /// Cursor position relative to the selected item, as given to the Menu.
        /// </summary>
        private readonly Vector2 _cursorOffset = new Vector2(-28, 9);

        private Menu _menu;

        private MenuItem _quitItem;

        /// <summary>
        /// Raised when the YouWinScreen quits to another state.
        /// </summary>
        public override event GameStateQuit OnGameStateQuit;

        /// <summary>
        /// Creates a YouWinScreen object.
        /// </summary>
        /// <param name="game1">The main game class. Used for reloading states.</param>
        public YouWinScreen(Game1 game1, GameDifficulty gameDifficulty)
            : base(game1)
        {
            _gameDifficulty = gameDifficulty;

            _hasPlayed = false;
        }

        /// <summary>
        /// Initialises the YouWinScreen.
        /// </summary>
        public override void Initialise()
        {
            _camera = new Camera(_game1.GraphicsDevice, Vector2.Zero);
            
        }

        /// <summary>
        /// Loads the content specific to the YouWinScreen.
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            _music = content.Load<Song>(@"Music\Victory");

            _youWinTexture = content.Load<Texture2D>(@"Images\GameOver");

            _cursorTexture = content.Load<Texture2D>(@"Images\Cursor");

            _headerFont = content.Load<SpriteFont>(@"Fonts\SegoeUI");
            _menuFont   = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");
            // Sets the spacing between lines for the multi-line strings drawn with this font: the
            // text block and the two-line menu item.
            _menuFont.LineSpacing = 22;

            Menu.LoadContent(content);

            // Builds the menu here; CreateMenu reads _camera, so Initialise must already have run.
            CreateMenu();
        }

        private void PlayMusic()
        {
            // With music off the song never starts, and this check runs again each frame.
            if (!_hasPlayed && Game1.MUSIC)
            {
                MediaPlayer.IsRepeating = false;
                MediaPlayer.Play(_music);
                _hasPlayed = true;
            }
        }

        private void CreateMenu()
        {
            _menu = new Menu(_menuFont, _cursorTexture, _cursorOffset, false);

            // Centred horizontally using the full two-line string, whose measured width is that of
            // its longer line, at a fixed Y of 230.
            _quitItem = new MenuItem(_menu, "Press Start/Enter to \nreturn to the Title Screen",
                                            new Vector2(_camera.Area.Center.X - _menuFont.MeasureString("Press Start/Enter to \nreturn to the Title Screen").X / 2, 
                                                        230), 
                70);

            _quitItem.OnSelected += new Selected(_quitItem_OnSelected);
            _menu.AddItem(_quitItem);
        }

        /// <summary>
        /// Updates the YouWinScreen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            PlayMusic();

            // InputHelper is refreshed before the menu update below.
            InputHelper.Update();
            _camera.Update();

            // No null check is needed here because LoadContent already built the menu.
            _menu.Update(gameTime);
        }

        private void DrawText(SpriteBatch spriteBatch)
        {
            // The header is centred on the camera's X by subtracting half its measured width, at a
            // fixed Y of 16.
            Vector2 headerPos = new Vector2(_camera.Area.Center.X - _headerFont.MeasureString(_headerText).X / 2, 
                                      16);

            // The black copy, one pixel down and right, is drawn first so the white text covers it
            // and leaves a drop shadow.
            spriteBatch.DrawString(_headerFont, _headerText, headerPos + Vector2.One, Color.Black);
            spriteBatch.DrawString(_headerFont, _headerText, headerPos, Color.White);

            // The same shadow technique is used for the text block at a fixed position.
            spriteBatch.DrawString(_menuFont, _disclaimerText, new Vector2(50, 45) + Vector2.One, Color.Black);
            spriteBatch.DrawString(_menuFont, _disclaimerText, new Vector2(50, 45), Color.White);

        }

        /// <summary>
        /// Draws teh YouWinScreen.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Point sampling keeps scaled pixels sharp; everything until End uses the camera's
            // scale transform.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _camera.ScaleTransformation);

            // Background first, then text, then menu, so later items draw over earlier ones in
            // deferred mode.
            spriteBatch.Draw(_youWinTexture, Vector2.Zero, Color.White);

            DrawText(spriteBatch);

            _menu.Draw(spriteBatch);

            spriteBatch.End();

        }

        /// <summary>
        /// Invokes the GameStateQuit event.
        /// </summary>
        private void _quitItem_OnSelected(object sender, EventArgs e)
        {
            // Nothing happens if there is no subscriber.
            if (OnGameStateQuit != null)
            {
                // Returns to the title screen with the same difficulty.
                OnGameStateQuit(this, new GameStateQuitEventArgs(Game1.State.TitleScreen, _gameDifficulty));
            }
        }
    }
}
