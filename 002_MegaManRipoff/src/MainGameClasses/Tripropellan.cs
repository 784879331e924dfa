using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Hovers in place on its propellers, bobbing up and down, and now and then fires a shot at
    /// the player.
    /// </summary>
    internal class Tripropellan : Enemy
    {
        #region Constants
        private const int StartingHealth = 3;
        private const int ContactDamage = 3;

        private const int ShootDuration = 80;
        private const float BulletSpeed = 3;
        private const int BulletDamage = 2;

        private const float HoverAmplitude = 4f;
        private const float HoverFrequency = 60f;
        #endregion

        #region Fields
        private static Texture2D _texture;

        private Animation _animation;

        private Vector2 _originalPosition;

        /// <summary>
        /// Phase of the up and down bob.
        /// </summary>
        private float _theta;

        private int _timer;
        #endregion

        #region Properties
        public override Rectangle Hitbox
        {
            get
            {
                return new Rectangle((int)_position.X, (int)_position.Y, 24, 24);
            }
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

        public Tripropellan(Room room, Vector2 position)
            : base(room, position)
        {
            _originalPosition = position;

            _timer = ShootDuration;

            _health = StartingHealth;
        }

        protected override void InitialiseAnimations()
        {
            // Two propeller frames, turning every 3 updates.
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 24, 24), Vector2.Zero, 3), 0);
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(24, 0, 24, 24), Vector2.Zero, 3));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\Tripropellan");
        }

        private void Hover()
        {
            // One full bob takes 60 updates and reaches 4 pixels either side of the start.
            _theta += MathHelper.TwoPi / HoverFrequency;
            _position.Y = _originalPosition.Y + HoverAmplitude * (float)Math.Sin(_theta);
        }

        private void Shoot()
        {
            if (--_timer <= 0)
            {
                // The bullet leaves the centre and is aimed at the player's hitbox centre at the
                // moment it is fired.
                _room.Add(new BasicBullet(_room, new Vector2(Hitbox.Center.X - 4, Hitbox.Center.Y - 4), this, BulletDamage,
                                          EntityHelper.RadialToVector(BulletSpeed, EntityHelper.Direction(Hitbox.Center, _room.PlayerOne.Hitbox.Center)), false));
                ShootSound.Play();

                _timer = ShootDuration;
            }
        }

        #region Main Four Functions
        public override void Update(GameTime gameTime)
        {
            Hover();
            FacePlayer();
            Shoot();

            _animation.Update();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture, _animation, 0.2f);
        }
        #endregion
    }
}
