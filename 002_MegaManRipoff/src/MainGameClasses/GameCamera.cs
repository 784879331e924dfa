using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// The gameplay camera. It follows its focus inside the first active room, scrolls from one
    /// room to the next and can shake the view.
    /// </summary>
    class GameCamera
    {
        /// <summary>
        /// How far inside the next room the focus point ends a scroll, so the focus is clear of
        /// the border it crossed.
        /// </summary>
        private const int FocusMargin = 24;

        private const int ShakeDuration = 20;
        private const int ShakeMagnitude = 2;

        private MainGame _mainGame;
        private Level _level;

        /// <summary>
        /// The top left corner of the view in world space.
        /// </summary>
        private Vector2 _position;

        private IFocusable _focus;

        private bool _isScrolling;
        private int _scrollTimer;
        private int _scrollDuration;
        private Vector2 _scrollStart;
        private Vector2 _scrollEnd;
        private Vector2 _focusStart;
        private Vector2 _focusEnd;

        private int _shakeTimer;
        private Vector2 _shakeOffset;

        #region Events

        /// <summary>
        /// Raised when a scroll begins. Its Room is the room the scroll starts in.
        /// </summary>
        public event ScrollStart OnScrollStart;

        /// <summary>
        /// Raised when a scroll has finished. Its Room is the room scrolled into.
        /// </summary>
        public event ScrollFinish OnScrollFinish;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets what the camera follows when it is not scrolling.
        /// </summary>
        public IFocusable Focus
        {
            get { return _focus; }
            set { _focus = value; }
        }

        /// <summary>
        /// Gets the 512 by 288 area the view covers, in world space. The shake is not included.
        /// </summary>
        public Rectangle Area
        {
            get { return new Rectangle((int)_position.X, (int)_position.Y, Camera.ViewWidth, Camera.ViewHeight); }
        }

        public bool IsScrolling { get { return _isScrolling; } }

        /// <summary>
        /// Gets the matrix that scales the view to the size of the back buffer.
        /// </summary>
        public Matrix ScaleTransformation
        {
            get
            {
                return Matrix.CreateScale((float)_mainGame.GraphicsDevice.PresentationParameters.BackBufferWidth / Camera.ViewWidth,
                                          (float)_mainGame.GraphicsDevice.PresentationParameters.BackBufferHeight / Camera.ViewHeight,
                                          1);
            }
        }

        /// <summary>
        /// Gets the matrix that takes world space to the screen: the view's position and shake,
        /// then the scale.
        /// </summary>
        public Matrix Transformation
        {
            get
            {
                return Matrix.CreateTranslation(-Area.X + _shakeOffset.X, -Area.Y + _shakeOffset.Y, 0) * ScaleTransformation;
            }
        }

        #endregion

        /// <summary>
        /// Creates a GameCamera centred on the focus point, inside the level's first active room.
        /// </summary>
        /// <param name="mainGame">The main game, for its graphics device.</param>
        /// <param name="level">The level whose active rooms hold the view.</param>
        /// <param name="focusPoint">The point the view starts centred on.</param>
        public GameCamera(MainGame mainGame, Level level, Vector2 focusPoint)
        {
            _mainGame = mainGame;
            _level = level;

            CentreOn(focusPoint);
        }

        /// <summary>
        /// Centres the view on a point, kept inside the first active room.
        /// </summary>
        private void CentreOn(Vector2 point)
        {
            Rectangle roomArea = _level.ActiveRooms[0].Area;

            _position = new Vector2(MathHelper.Clamp(point.X - Camera.ViewWidth / 2, roomArea.Left, roomArea.Right - Camera.ViewWidth),
                                    MathHelper.Clamp(point.Y - Camera.ViewHeight / 2, roomArea.Top, roomArea.Bottom - Camera.ViewHeight));
        }

        /// <summary>
        /// Starts moving the view into the next room. The level adds the next room as the second
        /// active room when OnScrollStart is raised.
        /// </summary>
        /// <param name="scrollDirection">Right or Down, the side the next room lies on.</param>
        /// <param name="duration">The number of updates the scroll takes.</param>
        public void StartScrolling(ScrollDirection scrollDirection, int duration)
        {
            if (OnScrollStart != null) OnScrollStart(this, new ScrollEventArgs(_level.ActiveRooms[0]));

            Rectangle nextRoomArea = _level.ActiveRooms[1].Area;

            _scrollStart = _position;
            _focusStart = _focus.Position;

            // The view ends on the next room's near edge, kept inside the room along the other
            // axis. The focus moves just across the border by the same number of updates.
            switch (scrollDirection)
            {
                case ScrollDirection.Down:
                    _scrollEnd = new Vector2(MathHelper.Clamp(_position.X, nextRoomArea.Left, nextRoomArea.Right - Camera.ViewWidth),
                                             nextRoomArea.Top);
                    _focusEnd = _focusStart + new Vector2(0, nextRoomArea.Top + FocusMargin - _focus.FocusPoint.Y);
                    break;
                case ScrollDirection.Right:
                default:
                    _scrollEnd = new Vector2(nextRoomArea.Left,
                                             MathHelper.Clamp(_position.Y, nextRoomArea.Top, nextRoomArea.Bottom - Camera.ViewHeight));
                    _focusEnd = _focusStart + new Vector2(nextRoomArea.Left + FocusMargin - _focus.FocusPoint.X, 0);
                    break;
            }

            _scrollTimer = 0;
            _scrollDuration = duration;
            _isScrolling = true;
        }

        /// <summary>
        /// Starts a short vertical shake of the view.
        /// </summary>
        public void StartShaking()
        {
            _shakeTimer = ShakeDuration;
        }

        /// <summary>
        /// Checks whether a rectangle in world space is at least partly in view.
        /// </summary>
        public bool IsInView(Rectangle rectangle)
        {
            return Area.Intersects(rectangle);
        }

        /// <summary>
        /// Checks whether the current frame of an animation, drawn at the given position, is at
        /// least partly in view.
        /// </summary>
        public bool IsInView(Vector2 position, Animation animation)
        {
            Rectangle frame = animation.CurrentFrame.Item1;
            Vector2 offset = animation.CurrentFrame.Item2;

            return IsInView(new Rectangle((int)(position.X + offset.X), (int)(position.Y + offset.Y), frame.Width, frame.Height));
        }

        #region Update

        private void Scroll()
        {
            _scrollTimer++;

            float amount = (float)_scrollTimer / _scrollDuration;
            _position = Vector2.Lerp(_scrollStart, _scrollEnd, amount);
            _focus.Position = Vector2.Lerp(_focusStart, _focusEnd, amount);

            if (_scrollTimer >= _scrollDuration)
            {
                // The room is taken before the event, because the level's handler drops the room
                // left behind and leaves the new room as the only active room.
                Room room = _level.ActiveRooms[1];

                // Scrolling is over before the event is raised, so the handlers see the camera
                // settled.
                _isScrolling = false;

                if (OnScrollFinish != null) OnScrollFinish(this, new ScrollEventArgs(room));
            }
        }

        private void Shake()
        {
            if (_shakeTimer > 0)
            {
                _shakeTimer--;

                // The view moves up and down every two updates, and is still once the timer ends.
                _shakeOffset = new Vector2(0, _shakeTimer == 0 ? 0 : ((_shakeTimer / 2) % 2 == 0 ? ShakeMagnitude : -ShakeMagnitude));
            }
        }

        public void Update(GameTime gameTime)
        {
            if (_isScrolling)
                Scroll();
            else
                CentreOn(_focus.FocusPoint);

            Shake();
        }

        #endregion
    }
}
