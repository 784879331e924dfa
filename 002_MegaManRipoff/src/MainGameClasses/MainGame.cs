using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

using MegaManRipoff.UI;

using System;
using System.Collections.Generic;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// The playing state. Runs the levels listed in levels.xml one after another, and quits to the
    /// title, game over or victory screen when the current level quits.
    /// </summary>
    class MainGame : GameState
    {
        private GameDifficulty _gameDifficulty;

        /// <summary>
        /// Each entry is a level's folder and the name of its xml file, in the order they are
        /// played.
        /// </summary>
        private List<Tuple<string, string>> _levelLocations;
        private int _currentLevelIndex;

        private Level _level;

        /// <summary>
        /// Raised when the MainGame quits to another state.
        /// </summary>
        public override event GameStateQuit OnGameStateQuit;

        /// <summary>
        /// Gets the game's content manager. The level loaders build their file paths from its
        /// RootDirectory.
        /// </summary>
        public ContentManager Content { get { return _game1.Content; } }

        /// <summary>
        /// Gets the difficulty the game is played at.
        /// </summary>
        public GameDifficulty GameDifficulty { get { return _gameDifficulty; } }

        /// <summary>
        /// Gets the game's graphics device, whose back buffer the game camera scales the view to.
        /// </summary>
        public GraphicsDevice GraphicsDevice { get { return _game1.GraphicsDevice; } }

        /// <summary>
        /// Creates a MainGame object.
        /// </summary>
        /// <param name="game1">The main game class. Used for reloading states.</param>
        /// <param name="gameDifficulty">The difficulty the game is played at.</param>
        public MainGame(Game1 game1, GameDifficulty gameDifficulty)
            : base(game1)
        {
            _gameDifficulty = gameDifficulty;
        }

        /// <summary>
        /// Sets the difficulty values of every class that has them, reads the list of levels and
        /// builds the first level.
        /// </summary>
        public override void Initialise()
        {
            // The difficulty values are static, so they must be set before any instance is built.
            Player.Initialise(_gameDifficulty);
            Metool.Initialise(_gameDifficulty);
            PipiEgg.Initialise(_gameDifficulty);
            PitLurker.Initialise(_gameDifficulty);
            BigEvilKillingThing.Initialise(_gameDifficulty);
            YellowDevil.Initialise(_gameDifficulty);
            QuickManLaserGenerator.Initialise(_gameDifficulty);

            // The path is relative to the working directory, the same root LevelLoader uses.
            MainGameLoader mainGameLoader = new MainGameLoader(Content.RootDirectory + "/Levels/");
            _levelLocations = mainGameLoader.LoadLevelLocations();

            _currentLevelIndex = 0;
            _level = CreateLevel(_currentLevelIndex);
            _level.Initialise();
        }

        /// <summary>
        /// Loads the content shared by every level, then the current level's own content.
        /// </summary>
        /// <param name="content">The game's content manager.</param>
        public override void LoadContent(ContentManager content)
        {
            Player.LoadContent(content);
            BasicBullet.LoadContent(content);

            Enemy.LoadContent(content);
            Metool.LoadContent(content);
            PipiEgg.LoadContent(content);
            PipiBaby.LoadContent(content);
            Eggshell.LoadContent(content);
            PitLurker.LoadContent(content);
            SniperJoe.LoadContent(content);
            Tripropellan.LoadContent(content);
            QuickManLaserGenerator.LoadContent(content);
            BigEvilKillingThing.LoadContent(content);
            YellowDevil.LoadContent(content);

            SmallHealth.LoadContent(content);
            LargeHealth.LoadContent(content);
            ExtraLife.LoadContent(content);
            Cake.LoadContent(content);

            ExplosionEffect.LoadContent(content);
            PlayerDeathEffect.LoadContent(content);

            HeadsUpDisplay.LoadContent(content);
            BossIntroduction.LoadContent(content);
            Menu.LoadContent(content);
            PauseScreen.LoadContent(content);

            _level.LoadContent(content);
        }

        /// <summary>
        /// Builds the level at the given index of the levels list and subscribes to its quit
        /// event.
        /// </summary>
        private Level CreateLevel(int index)
        {
            // A song still playing (game over, the victory tune) is stopped, since the level turns
            // repeating on and starts its own track only when nothing plays.
            MediaPlayer.Stop();

            Level level = new LevelLoader(this, _levelLocations[index].Item1, _levelLocations[index].Item2).CreateLevel();
            level.OnQuit += new Quit(_level_OnQuit);
            return level;
        }

        /// <summary>
        /// Moves on to the next level, or to the victory screen after the last one.
        /// </summary>
        private void NextLevel()
        {
            _level.OnQuit -= new Quit(_level_OnQuit);

            if (++_currentLevelIndex < _levelLocations.Count)
            {
                _level = CreateLevel(_currentLevelIndex);
                _level.Initialise();
                _level.LoadContent(Content);
            }
            else
            {
                QuitTo(Game1.State.YouWin);
            }
        }

        /// <summary>
        /// Stops the level's music and invokes the GameStateQuit event.
        /// </summary>
        private void QuitTo(Game1.State state)
        {
            MediaPlayer.Stop();

            if (OnGameStateQuit != null)
            {
                OnGameStateQuit(this, new GameStateQuitEventArgs(state, _gameDifficulty));
            }
        }

        /// <summary>
        /// Updates the MainGame.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            InputHelper.Update();

            _level.Update(gameTime);
        }

        /// <summary>
        /// Draws the MainGame. The level begins its own batches.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            _level.Draw(spriteBatch);
        }

        private void _level_OnQuit(object sender, LevelQuitEventArgs e)
        {
            switch (e.CurrentQuitReason)
            {
                case LevelQuitEventArgs.QuitReason.MenuQuit:
                    QuitTo(Game1.State.TitleScreen);
                    break;
                case LevelQuitEventArgs.QuitReason.OutOfLives:
                    QuitTo(Game1.State.GameOver);
                    break;
                case LevelQuitEventArgs.QuitReason.CakeCollected:
                    QuitTo(Game1.State.YouWin);
                    break;
                case LevelQuitEventArgs.QuitReason.Victory:
                    NextLevel();
                    break;
            }
        }
    }
}
