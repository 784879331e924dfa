using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A pickup that falls onto the tiles below it. A timed item leaves the room when its timer
    /// runs out; the player collects items by touching them.
    /// </summary>
    class Item : Entity
    {
        /// <summary>
        /// How many updates a timed item stays for.
        /// </summary>
        private const int TimeOutDuration = 360;

        #region Fields
        protected bool _timeOut;
        protected int _timeOutTimer;
        #endregion

        public Item(Room room, Vector2 position, bool timeOut)
            : base(room, position)
        {
            _timeOut = timeOut;
            _timeOutTimer = TimeOutDuration;
        }

        /// <summary>
        /// Falls with gravity, slows down sideways and stops on solid tiles.
        /// </summary>
        private void ApplyMovement()
        {
            _speed = EntityHelper.InduceFriction(_speed, Tile.DEFAULT_FRICTION);
            _speed = EntityHelper.InduceGravity(_speed);

            EntityHelper.HorizontalCollision(_room, Hitbox, ref _position, ref _speed);
            EntityHelper.VerticalCollision(_room, Hitbox, ref _position, ref _speed);
        }

        /// <summary>
        /// Draws the animation's current frame. A timed item blinks every two updates once its
        /// timer is at 120 or below.
        /// </summary>
        protected void DrawFrame(SpriteBatch spriteBatch, Texture2D texture, Animation animation)
        {
            if (!_timeOut || _timeOutTimer / 2 % 2 == 0 || _timeOutTimer > 120)
            {
                spriteBatch.Draw(texture, _position + animation.CurrentFrame.Item2,
                                 animation.CurrentFrame.Item1, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, .15f);
            }
        }

        public override void Update(GameTime gameTime)
        {
            ApplyMovement();

            if (_timeOut && --_timeOutTimer <= 0)
            {
                _room.Remove(this);
            }
        }
    }
}
