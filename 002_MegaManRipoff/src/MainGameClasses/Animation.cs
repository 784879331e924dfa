using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A list of frames, each a source rectangle, a draw offset and how many updates it is shown
    /// for. A frame shown for 0 updates is held for good. After the last frame, play goes on from
    /// the loop frame.
    /// </summary>
    class Animation
    {
        #region Fields
        private List<Tuple<Rectangle, Vector2, int>> _frames;

        private int _currentIndex;
        private int _frameTimer;

        private int _loopFrame;
        #endregion

        /// <summary>
        /// Raised when the last frame has played: on reaching a held last frame, or when a timed
        /// last frame runs out.
        /// </summary>
        public event AnimationEnd OnAnimationEnd;

        #region Properties
        public Tuple<Rectangle, Vector2, int> CurrentFrame
        {
            get { return _frames[_currentIndex]; }
        }
        #endregion

        /// <summary>
        /// Creates an animation that starts again from its first frame after the last.
        /// </summary>
        public Animation(Tuple<Rectangle, Vector2, int> firstFrame)
            : this(firstFrame, 0)
        {
        }

        /// <summary>
        /// Creates an animation that goes on from loopFrame after the last frame.
        /// </summary>
        public Animation(Tuple<Rectangle, Vector2, int> firstFrame, int loopFrame)
        {
            _frames = new List<Tuple<Rectangle, Vector2, int>>();
            _frames.Add(firstFrame);

            _loopFrame = loopFrame;

            ToFrame(0);
        }

        public void AddFrame(Tuple<Rectangle, Vector2, int> newFrame)
        {
            _frames.Add(newFrame);
        }

        /// <summary>
        /// Jumps to a frame and shows it for its full time.
        /// </summary>
        public void ToFrame(int frame)
        {
            _currentIndex = frame;
            _frameTimer = _frames[_currentIndex].Item3;
        }

        public void Update()
        {
            // A held frame never moves on.
            if (_frames[_currentIndex].Item3 == 0)
                return;

            if (--_frameTimer <= 0)
            {
                if (_currentIndex == _frames.Count - 1)
                {
                    ToFrame(_loopFrame);

                    if (OnAnimationEnd != null) OnAnimationEnd(this, new EventArgs());
                }
                else
                {
                    ToFrame(_currentIndex + 1);

                    // Reaching a held last frame ends the animation once; later updates return
                    // above.
                    if (_currentIndex == _frames.Count - 1 && _frames[_currentIndex].Item3 == 0)
                    {
                        if (OnAnimationEnd != null) OnAnimationEnd(this, new EventArgs());
                    }
                }
            }
        }
    }
}
