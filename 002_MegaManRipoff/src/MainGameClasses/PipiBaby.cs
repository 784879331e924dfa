using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A small bird hatched from a PipiEgg. It drifts at its starting speed for a while, then flies
    /// in a straight line at where the player was, and leaves the room once out of view.
    /// </summary>
    class PipiBaby : Enemy
    {
        #region Constants
        private const int StartingHealth = 1;
        private const int ContactDamage = 2;
        private const float FlyingSpeed = 3;
        #endregion

        #region Fields
        private static Texture2D _texture;

        private Animation _animation;

        private int _delay;
        private bool _flying;
        #endregion

        #region Properties
        public override Rectangle Hitbox
        {
            // The position is the centre of the 16 by 16 box.
            get { return new Rectangle((int)_position.X - 8, (int)_position.Y - 8, 16, 16); }
        }
        public override int MaxHealth
        {
            get { return StartingHealth; }
        }
        public override int Damage
        {
            get { return ContactDamage; }
        }
        #endregion

        public PipiBaby(Room room, Vector2 position, Vector2 speed, int delay)
            : base(room, position)
        {
            _speed = speed;
            _delay = delay;

            _health = StartingHealth;

            FaceMovement();
        }

        protected override void InitialiseAnimations()
        {
            // Two wing frames, flapping every 4 updates.
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 16, 16), new Vector2(-8, -8), 4), 0);
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(16, 0, 16, 16), new Vector2(-8, -8), 4));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\PipiBaby");
        }

        /// <summary>
        /// Faces the way the bird moves; straight up or down keeps the facing.
        /// </summary>
        private void FaceMovement()
        {
            if (_speed.X < 0)
                _direction = Direction.Left;
            else if (_speed.X > 0)
                _direction = Direction.Right;
        }

        public override void Update(GameTime gameTime)
        {
            if (!_flying)
            {
                // The aim is taken once, when the drifting ends; a delay of 0 aims on the first
                // update.
                if (--_delay < 0)
                {
                    _flying = true;
                    _speed = EntityHelper.RadialToVector(FlyingSpeed, EntityHelper.Direction(Hitbox.Center, _room.PlayerOne.Hitbox.Center));
                    FaceMovement();
                }
            }

            _position += _speed;

            if (_flying && !_room.Camera.IsInView(Hitbox))
            {
                _room.Remove(this);
            }

            _animation.Update();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture, _animation, 0);
        }
    }
}
