using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using MegaManRipoff.UI;

using System;

namespace MegaManRipoff.TitleScreenClasses
{
    /// <summary>
    /// The first screen: a menu to start the game at a difficulty, read the controls or exit.
    /// </summary>
    class TitleScreen : GameState
    {
        /// <summary>
        /// Measured in Update calls, so the selected sound plays before the game starts.
        /// </summary>
        private const int StartDelay = 70;

        private Camera _camera;
        private Texture2D _titleTexture;

        private readonly string _titleText = "Mega Man Ripoff";
        private SpriteFont _titleFont;

        private SpriteFont _menuFont;

        private Texture2D _cursorTexture;
        private readonly Vector2 _cursorOffset = new Vector2(-28, 9);

        private Menu _menu;

        private MenuItem _easyItem;
        private MenuItem _normalItem;
        private MenuItem _hardItem;
        private MenuItem _controlsItem;
        private MenuItem _exitItem;

        private ControlsWindow _controlsWindow;

        /// <summary>
        /// Raised when the TitleScreen quits to another state.
        /// </summary>
        public override event GameStateQuit OnGameStateQuit;

        /// <summary>
        /// Raised when Exit is chosen.
        /// </summary>
        public event ExitSelected OnExitSelected;

        /// <summary>
        /// Creates a TitleScreen object.
        /// </summary>
        /// <param name="game1">The main game class. Used for reloading states.</param>
        public TitleScreen(Game1 game1)
            : base(game1)
        {
        }

        /// <summary>
        /// Initialises the TitleScreen.
        /// </summary>
        public override void Initialise()
        {
            _camera = new Camera(_game1.GraphicsDevice, Vector2.Zero);

            _controlsWindow = new ControlsWindow();
        }

        /// <summary>
        /// Loads the content specific to the TitleScreen.
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            // Uses the same backdrop image as the game-over screen.
            _titleTexture = content.Load<Texture2D>(@"Images\GameOver");

            _cursorTexture = content.Load<Texture2D>(@"Images\Cursor");

            _titleFont = content.Load<SpriteFont>(@"Fonts\SegoeUI");
            _menuFont  = content.Load<SpriteFont>(@"Fonts\SegoeUISmall");

            Menu.LoadContent(content);
            ControlsWindow.LoadContent(content);

            CreateMenu();
        }

        private MenuItem CreateItem(string text, int line, int delay)
        {
            // Every item shares the X of the widest one, "Controls", so they line up on the left.
            Vector2 size = _menuFont.MeasureString("Controls");

            return new MenuItem(_menu, text,
                                new Vector2(_camera.Area.Center.X - size.X / 2, 100 + line * size.Y),
                                delay);
        }

        private void CreateMenu()
        {
            _menu = new Menu(_menuFont, _cursorTexture, _cursorOffset, false);

            _easyItem = CreateItem("Easy", 0, StartDelay);
            _easyItem.OnSelected += new Selected(_easyItem_OnSelected);
            _menu.AddItem(_easyItem);

            _normalItem = CreateItem("Normal", 1, StartDelay);
            _normalItem.OnSelected += new Selected(_normalItem_OnSelected);
            _menu.AddItem(_normalItem);

            _hardItem = CreateItem("Hard", 2, StartDelay);
            _hardItem.OnSelected += new Selected(_hardItem_OnSelected);
            _menu.AddItem(_hardItem);

            _controlsItem = CreateItem("Controls", 3, 0);
            _controlsItem.OnSelected += new Selected(_controlsItem_OnSelected);
            _menu.AddItem(_controlsItem);

            _exitItem = CreateItem("Exit", 4, 0);
            _exitItem.OnSelected += new Selected(_exitItem_OnSelected);
            _menu.AddItem(_exitItem);
        }

        /// <summary>
        /// Updates the TitleScreen.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            InputHelper.Update();
            _camera.Update();

            // Read before the window updates, so the press that closes the window is not also
            // taken by the menu.
            bool controlsWindowOpen = _controlsWindow.CurrentState == ControlsWindow.State.Open;

            // The window updates even when closed, so it can slide out of view.
            _controlsWindow.Update(gameTime);

            if (!controlsWindowOpen)
            {
                _menu.Update(gameTime);
            }
        }

        private void DrawTitleText(SpriteBatch spriteBatch)
        {
            Vector2 pos = new Vector2(_camera.Area.Center.X - _titleFont.MeasureString(_titleText).X / 2,
                                      32);

            // The black copy offset by one pixel acts as a drop shadow behind the white text.
            spriteBatch.DrawString(_titleFont, _titleText, pos + Vector2.One, Color.Black);
            spriteBatch.DrawString(_titleFont, _titleText, pos, Color.White);
        }

        /// <summary>
        /// Draws the TitleScreen.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _camera.ScaleTransformation);
            spriteBatch.Draw(_titleTexture, Vector2.Zero, Color.White);

            DrawTitleText(spriteBatch);

            _menu.Draw(spriteBatch);

            // Drawn last, so the window slides in over the menu.
            _controlsWindow.Draw(spriteBatch);

            spriteBatch.End();
        }

        /// <summary>
        /// Invokes the GameStateQuit event.
        /// </summary>
        private void StartMainGame(GameDifficulty gameDifficulty)
        {
            if (OnGameStateQuit != null)
            {
                OnGameStateQuit(this, new GameStateQuitEventArgs(Game1.State.MainGame, gameDifficulty));
            }
        }

        private void _easyItem_OnSelected(object sender, EventArgs e)
        {
            StartMainGame(GameDifficulty.Easy);
        }

        private void _normalItem_OnSelected(object sender, EventArgs e)
        {
            StartMainGame(GameDifficulty.Normal);
        }

        private void _hardItem_OnSelected(object sender, EventArgs e)
        {
            StartMainGame(GameDifficulty.Hard);
        }

        /// <summary>
        /// Opens the ControlsWindow. The menu takes no input until it closes.
        /// </summary>
        private void _controlsItem_OnSelected(object sender, EventArgs e)
        {
            _controlsWindow.CurrentState = ControlsWindow.State.Open;
        }

        /// <summary>
        /// Invokes the ExitSelected event.
        /// </summary>
        private void _exitItem_OnSelected(object sender, EventArgs e)
        {
            if (OnExitSelected != null)
            {
                OnExitSelected(this, new EventArgs());
            }
        }
    }
}
