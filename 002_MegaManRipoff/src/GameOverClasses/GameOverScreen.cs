/*
 * Shows the game-over screen for one difficulty setting. It plays a song once and shows a centred
 * "Game Over" caption for a fixed number of updates, then replaces the caption with a two-item
 * menu. Update and Draw both branch on whether _menu is still null, so that one field switches the
 * screen from the waiting phase to the menu phase. Initialise must run before Update, Draw or menu
 * creation, because all of them read the camera it builds. Choosing a menu item raises
 * OnGameStateQuit with a target state and the stored difficulty, so the next state keeps the same
 * setting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using MegaManRipoff.UI;

using System;


using Microsoft.Xna.Framework.Input;

using MegaManRipoff.MainGameClasses;

namespace MegaManRipoff.GameOverClasses
{
    class GameOverScreen : GameState
    {
        /// <summary>
        /// Number of Update calls before the menu appears; the constructor starts the countdown
        /// from this value.
        /// </summary>
        private const int WaitDuration = 360;

        /// <summary>
        /// Kept only to pass back in the quit event arguments.
        /// </summary>
        private GameDifficulty _gameDifficulty;

        private Camera _camera;
        private Texture2D _gameOverTexture;

        private readonly string _gameOverText = "Game Over";
        private SpriteFont _gameOverFont;

        private SpriteFont _menuFont;

        private Texture2D _cursorTexture;
        /// <summary>
        /// Cursor position relative to the selected item, as given to the Menu.
        /// </summary>
        private readonly Vector2 _cursorOffset = new Vector2(-28, 9);

        private Menu _menu;

        private MenuItem _continueItem;
        private MenuItem _quitItem;

        Song _music;
        /// <summary>
        /// Set once the song has started, so PlayMusic does not restart it on every update.
        /// </summary>
        bool _hasPlayed;

        /// <summary>
        /// Counts down once per Update while the menu is null; the menu is built when it reaches
        /// zero.
        /// </summary>
        int _waitTimer;

        /// <summary>
        /// Raised when the GameOverScreen quits to another state.
        /// </summary>
        public override event GameStateQuit OnGameStateQuit;

        /// <summary>
        /// Creates a GameOverScreen object.
        /// </summary>
        /// <param name="game1">The main game class. Used for reloading states.</param>
        public GameOverScreen(Game1 game1, GameDifficulty gameDifficulty)
            : base(game1)
        {
            _gameDifficulty = gameDifficulty;

            _waitTimer = WaitDuration;
        }

        /// <summary>
        /// Initialises the GameOverScreen.
        /// </summary>
        public override void Initialise()
        {
            _camera = new Camera(_game1.GraphicsDevice, Vector2.Zero);
            
        }

        /// <summary>
        /// Loads the content specific to the GameOverScreen.
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            _music = content.Load<Song>(@"Music\GameOver");

            _gameOverTexture = content.Load<Texture2D>(@"Images\GameOver");

            _cursorTexture = content.Load<Texture2D>(@"Images\Cursor");

            _gameOverFont = content.Load<SpriteFont>(@"Fonts\SegoeUI");
            _menuFont     = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");

            Menu.LoadContent(content);
        }

        private void PlayMusic()
        {
            // With Game1.MUSIC false the song never starts and _hasPlayed stays false, so this
            // check runs again each frame.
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

            // Both items take their X from the width of "Continue", so they share a left edge.
            // Continue sits half a line above the screen centre and Quit half a line below. For
            // example, with the centre at (160,120) and "Continue" measuring 64 by 20, Continue
            // goes at (128,110) and Quit at (128,130).
            _continueItem = new MenuItem(_menu, "Continue",
                                             new Vector2(_camera.Area.Center.X - _menuFont.MeasureString("Continue").X / 2, 
                                                         _camera.Area.Center.Y - _menuFont.MeasureString("Continue").Y / 2),
                                             70);
            _continueItem.OnSelected += new Selected(_continueItem_OnSelected);
            _menu.AddItem(_continueItem);

            _quitItem = new MenuItem(_menu, "Quit",
                                            new Vector2(_camera.Area.Center.X - _menuFont.MeasureString("Continue").X / 2,
                                                        _camera.Area.Center.Y + _menuFont.MeasureString("Continue").Y / 2),
                                            70);
            _quitItem.OnSelected += new Selected(_quitItem_OnSelected);
            _menu.AddItem(_quitItem);
        }

        private void WaitUntilMusicFinishes()
        {
            // Pre-decrement: the first call leaves 359, so the menu is built on the 360th call.
            // After that _menu is set and Update no longer calls this method.
            if((--_waitTimer) <= 0)
            {
                CreateMenu();
            }
        }

        /// <summary>
        /// Updates the GameOverScreen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Called every frame, but only the first call with music enabled starts the song.
            PlayMusic();

            // InputHelper is refreshed before the menu update below in the same frame.
            InputHelper.Update();
            _camera.Update();

            // While the menu does not exist the countdown runs; once it exists, only the menu is
            // updated.
            if (_menu == null)
            {
                WaitUntilMusicFinishes();
            }
            else
            {
                _menu.Update(gameTime);
            }
        }

        private void DrawGameOverText(SpriteBatch spriteBatch)
        {
            // Centres the caption on the camera area by subtracting half its measured size from
            // the centre point.
            Vector2 pos = new Vector2(_camera.Area.Center.X - _gameOverFont.MeasureString(_gameOverText).X / 2,
                                      _camera.Area.Center.Y - _gameOverFont.MeasureString(_gameOverText).Y / 2);

            // The black copy, one pixel down and right, is drawn first so the white copy lands
            // over it and leaves a shadow edge.
            spriteBatch.DrawString(_gameOverFont, _gameOverText, pos + Vector2.One, Color.Black);
            spriteBatch.DrawString(_gameOverFont, _gameOverText, pos, Color.White);
        }

        /// <summary>
        /// Draws teh GameOverScreen.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Point sampling keeps the scaled pixel art from blurring; the camera's scale
            // transform applies to everything drawn until End.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _camera.ScaleTransformation);
            spriteBatch.Draw(_gameOverTexture, Vector2.Zero, Color.White);

            // Mirrors Update: the caption shows during the countdown and the menu replaces it
            // afterwards.
            if (_menu == null)
            {
                DrawGameOverText(spriteBatch);
            }
            else
            {
                _menu.Draw(spriteBatch);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Invokes the GameStateQuit event.
        /// </summary>
        private void _continueItem_OnSelected(object sender, EventArgs e)
        {
            // With no subscriber, selecting the item does nothing.
            if (OnGameStateQuit != null)
            {
                // Continue goes back to the main game at the same difficulty.
                OnGameStateQuit(this, new GameStateQuitEventArgs(Game1.State.MainGame, _gameDifficulty));
            }
        }


        /// <summary>
        /// Invokes the GameStateQuit event.
        /// </summary>
        private void _quitItem_OnSelected(object sender, EventArgs e)
        {
            if (OnGameStateQuit != null)
            {
                // Quit returns to the title screen; the difficulty is still passed along.
                OnGameStateQuit(this, new GameStateQuitEventArgs(Game1.State.TitleScreen, _gameDifficulty));
            }
        }
    }
}
