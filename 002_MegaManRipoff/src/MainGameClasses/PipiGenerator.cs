using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// An invisible area that, while the player is inside it, now and then drops a PipiEgg from
    /// the top of the view straight above the player.
    /// </summary>
    class PipiGenerator : Entity
    {
        /// <summary>
        /// How many updates pass between eggs while the player stays in the area.
        /// </summary>
        private const int DropDuration = 150;

        #region Fields
        private Rectangle _area;

        private int _timer;
        #endregion

        public PipiGenerator(Room room, Rectangle area)
            : base(room, new Vector2(area.Left, area.Top))
        {
            _area = area;

            _timer = DropDuration;
        }

        protected override void InitialiseAnimations()
        {
        }

        private void DropEgg()
        {
            // The egg's position is its centre, so 16 pixels above the view puts the whole egg
            // just out of sight.
            _room.Add(new PipiEgg(_room, new Vector2(_room.PlayerOne.Hitbox.Center.X, _room.Camera.Area.Top - 16),
                                  _room.PlayerOne.CurrentDirection));
        }

        public override void Update(GameTime gameTime)
        {
            // Leaving the area keeps the countdown where it was.
            if (_room.PlayerOne.Hitbox.Intersects(_area))
            {
                if (--_timer <= 0)
                {
                    DropEgg();
                    _timer = DropDuration;
                }
            }
        }
    }
}
