using System;

namespace MegaManRipoff.MainGameClasses
{
    public class BossDestroyEventArgs : EventArgs
    {
        /// <summary>
        /// How long the receiver should wait after the boss is destroyed.
        /// </summary>
        public int WaitingTime { get; private set; }

        public BossDestroyEventArgs(int waitingTime)
        {
            WaitingTime = waitingTime;
        }
    }
}
