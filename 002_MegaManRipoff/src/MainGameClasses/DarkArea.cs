/*
 * An invisible trigger rectangle that dims the whole camera view to black while the player passes
 * through it. On the first touch it records which side of the centre the player came from and
 * turns Dark. After the player leaves, it turns Light only once they are past the centre on the
 * far side. Update runs the player check and then steps the alpha toward 1 or 0, and Draw fills
 * the camera area with black at that alpha. Once it has been entered and has faded back to 0, it
 * removes itself from the room.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    class DarkArea : Entity
    {
        private enum State
        {
            Light, Dark
        }

        private enum EnteringSide
        {
            None, Left, Right
        }

        #region Constants
        /// <summary>
        /// Added each update while Dark: going from 0 to 1 takes 40 updates.
        /// </summary>
        private const float AlphaIncrease = 0.025f;

        /// <summary>
        /// Added each update while Light: going from 1 to 0 takes 100 updates.
        /// </summary>
        private const float AlphaDecrease = -0.01f;
        #endregion

        #region Fields
        private Rectangle _area;

        private State _currentState;
        private EnteringSide _enteringSide;

        private float _alpha;

        private Texture2D _pixel;
        #endregion

        public DarkArea(Room room, Rectangle area)
            : base(room, new Vector2(area.Left, area.Top))
        {
            _area = area;

            _currentState = State.Light;
            _enteringSide = EnteringSide.None;

            _alpha = 0.0f;
        }

        protected override void InitialiseAnimations()
        {
            
        }

        private void CollideWithPlayer()
        {
            if (_room.PlayerOne.Hitbox.Intersects(_area))
            {
                // _enteringSide is never reset to None, so only the first intersection sets the
                // side and turns the area Dark.
                if (_enteringSide == EnteringSide.None)
                {
                    // The side comes from the player's Position.X against the area centre: for an
                    // area spanning X 100 to 300 (centre 200), a player at 110 is Left.
                    if (_room.PlayerOne.Position.X < _area.Center.X)
                        _enteringSide = EnteringSide.Left;
                    else
                        _enteringSide = EnteringSide.Right;

                    _currentState = State.Dark;
                }
            }

            else
            {
                // && binds tighter than ||; leaving back out the side they entered keeps it Dark,
                // and only a player beyond the centre on the other side relights it.
                if (_enteringSide == EnteringSide.Left &&
                    _room.PlayerOne.Position.X > _area.Center.X ||
                    _enteringSide == EnteringSide.Right &&
                    _room.PlayerOne.Position.X < _area.Center.X)
                {
                    _currentState = State.Light;
                }
            }
        }

        private void ChangeDimmingColour()
        {
            // Max and Min clamp the alpha to 0..1, so the exact comparisons with 0 and 1 here and
            // below can become true.
            if (_currentState == State.Light &&
                _alpha != 0.0f)
            {
                _alpha = MathHelper.Max(_alpha + AlphaDecrease, 0.0f);
            }

            else if (_currentState == State.Dark &&
                     _alpha != 1.0f)
            {
                _alpha = MathHelper.Min(_alpha + AlphaIncrease, 1f);
            }

            // The side check stops removal before the player ever enters, since the area starts
            // Light with alpha 0.
            if (_currentState == State.Light &&
                _alpha == 0.0f &&
                _enteringSide != EnteringSide.None)
            {
                _room.Remove(this);
            }
        }

        #region The Four Main Functions
        public override void Update(GameTime gameTime)
        {
            CollideWithPlayer();

            ChangeDimmingColour();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // One 1x1 texture, built on the first draw, holds the current alpha.
            if (_pixel == null)
                _pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
            // The single pixel is rewritten on every draw so it carries the current alpha.
            _pixel.SetData(new Color[] { new Color(new Vector4(0.0f, 0.0f, 0.0f, _alpha)) });

            // The pixel is stretched over the camera area, so it darkens whatever is in view
            // rather than only the trigger rectangle.
            spriteBatch.Draw(_pixel, _room.Camera.Area, Color.White);
        }
        #endregion
    }
}
