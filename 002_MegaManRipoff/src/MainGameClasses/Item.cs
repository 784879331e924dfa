using Microsoft.Xna.Framework;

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
