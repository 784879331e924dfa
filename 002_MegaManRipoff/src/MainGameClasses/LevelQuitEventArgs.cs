using System;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// The event arguments used when a level quits.
    /// </summary>
    public class LevelQuitEventArgs : EventArgs
    {
        /// <summary>
        /// The reasons the MainGame state may quit.
        /// </summary>
        public enum QuitReason { MenuQuit, Victory, OutOfLives, CakeCollected }

        /// <summary>
        /// Gets the current QuitReason instance.
        /// </summary>
        public QuitReason CurrentQuitReason
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a LevelQuitEventArgs instance.
        /// </summary>
        /// <param name="quitReason">The reason the main game state is quitting.</param>
        public LevelQuitEventArgs(QuitReason quitReason)
        {
            CurrentQuitReason = quitReason;
        }
    }
}
