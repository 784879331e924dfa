using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using MegaManRipoff.GameOverClasses;
using MegaManRipoff.MainGameClasses;
using MegaManRipoff.TitleScreenClasses;
using MegaManRipoff.YouWinClasses;

using System;

namespace MegaManRipoff
{
    /// <summary>
    /// The main game class. Runs the current GameState and replaces it with the next one when it
    /// quits.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// The states the game can be in.
        /// </summary>
        public enum State { TitleScreen, MainGame, GameOver, YouWin }

        /// <summary>
        /// True in a Debug build, where the debug controls and displays are on.
        /// </summary>
#if DEBUG
        public static readonly bool DEBUG = true;
#else
        public static readonly bool DEBUG = false;
#endif

        /// <summary>
        /// Whether music plays.
        /// </summary>
        public static readonly bool MUSIC = true;

        /// <summary>
        /// The window is twice the size of the 512 by 288 view.
        /// </summary>
        private const int WindowScale = 2;

        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;

        private GameState _currentState;

        /// <summary>
        /// Creates the Game1 object.
        /// </summary>
        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = Camera.ViewWidth * WindowScale;
            _graphics.PreferredBackBufferHeight = Camera.ViewHeight * WindowScale;

            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            // The first state is built here, after the graphics device and sprite batch exist.
            ChangeState(State.TitleScreen, GameDifficulty.Normal);
        }

        /// <summary>
        /// Builds the named state, then initialises it and loads its content.
        /// </summary>
        private void ChangeState(State state, GameDifficulty gameDifficulty)
        {
            switch (state)
            {
                case State.TitleScreen:
                    TitleScreen titleScreen = new TitleScreen(this);
                    titleScreen.OnExitSelected += new ExitSelected(titleScreen_OnExitSelected);
                    _currentState = titleScreen;
                    break;
                case State.MainGame:
                    _currentState = new MainGame(this, gameDifficulty);
                    break;
                case State.GameOver:
                    _currentState = new GameOverScreen(this, gameDifficulty);
                    break;
                case State.YouWin:
                    _currentState = new YouWinScreen(this, gameDifficulty);
                    break;
            }

            _currentState.OnGameStateQuit += new GameStateQuit(_currentState_OnGameStateQuit);

            _currentState.Initialise();
            _currentState.LoadContent(Content);
        }

        protected override void Update(GameTime gameTime)
        {
            // A state that quits is replaced during its own Update, and the new state first
            // updates on the next frame.
            _currentState.Update(gameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Each state begins and ends its own sprite batches.
            _currentState.Draw(_spriteBatch);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Replaces the state that quit with the state it names.
        /// </summary>
        private void _currentState_OnGameStateQuit(object sender, GameStateQuitEventArgs e)
        {
            ((GameState)sender).OnGameStateQuit -= new GameStateQuit(_currentState_OnGameStateQuit);

            ChangeState(e.NextState, e.GameDifficulty);
        }

        /// <summary>
        /// Closes the game.
        /// </summary>
        private void titleScreen_OnExitSelected(object sender, EventArgs e)
        {
            Exit();
        }
    }
}
