using System;
using Microsoft.Xna.Framework.GamerServices;

namespace MegaManRipoff
{
    /// <summary>
    /// Handler signature for a game state asking to quit.
    /// </summary>
    public delegate void GameStateQuit(object sender, GameStateQuitEventArgs e);

    /// <summary>
    /// The event arguments used when a game state quits: the state to go to next and the
    /// difficulty it is played at.
    /// </summary>
    public class GameStateQuitEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the state that Game1 builds next.
        /// </summary>
        public Game1.State NextState
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the difficulty the next state is given.
        /// </summary>
        public GameDifficulty GameDifficulty
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a GameStateQuitEventArgs instance.
        /// </summary>
        /// <param name="nextState">The state to go to next.</param>
        /// <param name="gameDifficulty">The difficulty of the next state.</param>
        public GameStateQuitEventArgs(Game1.State nextState, GameDifficulty gameDifficulty)
        {
            NextState = nextState;
            GameDifficulty = gameDifficulty;
        }
    }
}
