/*
 * Carries the frame count a boss passes along when it raises its destroyed event.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void BossDestroy(object sender, BossDestroyEventArgs e);

    public class BossDestroyEventArgs : EventArgs
    {
        public int WaitingTime { get; private set; }

        public BossDestroyEventArgs(int waitingTime)
        {
            WaitingTime = waitingTime;
        }
    }
}
