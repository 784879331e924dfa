using System;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Raised when a room scroll has finished.
    /// </summary>
    delegate void ScrollFinish(object sender, ScrollEventArgs e);

    /// <summary>
    /// The event arguments used when a room scroll starts or finishes.
    /// </summary>
    class ScrollEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the room of the scroll: the room it starts in, or the room scrolled into once it
        /// has finished.
        /// </summary>
        public Room Room
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a ScrollEventArgs instance.
        /// </summary>
        /// <param name="room">The room of the scroll.</param>
        public ScrollEventArgs(Room room)
        {
            Room = room;
        }
    }
}
