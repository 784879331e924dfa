/*
 * Plays a list of frames, each a tuple of source rectangle, draw offset and duration in Update
 * calls. The constructor needs a first frame, so CurrentFrame always has a frame to return.
 * AddFrame appends more frames. Update steps through them and then either holds the last frame or
 * wraps to the first, depending on the LoopType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ContraRipoff
{
    public enum LoopType { Once, RepeatFromStart }

    class Animation
    {
        List<Tuple<Rectangle, Vector2, int>> _frames;

        int _currentIndex;
        int _frameTimer;

        LoopType _loopType;

        public Animation(Tuple<Rectangle, Vector2, int> firstFrame, LoopType loopType)
        {
            _frames = new List<Tuple<Rectangle, Vector2, int>>();
            _frames.Add(firstFrame);

            _currentIndex = 0;
            _frameTimer = firstFrame.Item3;

            _loopType = loopType;
        }

        public Tuple<Rectangle, Vector2, int> CurrentFrame
        {
            get { return _frames[_currentIndex]; }
        }

        public void AddFrame(Tuple<Rectangle, Vector2, int> newFrame)
        {
            _frames.Add(newFrame);
        }

        public void Update()
        {
            // A frame with duration 5 shows for five Update calls: the timer goes from 5 down to
            // 0, and the fifth call advances. A frame with duration 0 advances on the next call.
            // With Once, stepping past the end moves back to the last index while the timer stays
            // 0, so each later call repeats this and the last frame holds.
            if (_frameTimer > 0)
            {
                _frameTimer--;
            }

            if (_frameTimer == 0)
            {
                _currentIndex++;
                if (_currentIndex == _frames.Count)
                {
                    switch (_loopType)
                    {
                        case LoopType.Once:
                            _currentIndex--;
                            break;
                        case LoopType.RepeatFromStart:
                            _currentIndex = 0;
                            _frameTimer = _frames[_currentIndex].Item3;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _frameTimer = _frames[_currentIndex].Item3;
                }
            }
        }

    }
}
