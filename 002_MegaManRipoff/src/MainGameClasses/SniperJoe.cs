/*
 * Runs a two-state cycle on one countdown: Shielding tracks the player for 90 updates, then
 * Shooting fires three bullets 20 updates apart and raises the shield on the next expiry, 80
 * updates after lowering it. Each update first settles it onto the ground, then steps the current
 * state, then sets _deflectBullets from the state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Stands behind a shield that deflects the player's shots and turns to face the player. Now
    /// and then it lowers the shield to fire a few shots straight ahead, and can only be hurt then.
    /// </summary>
    internal class SniperJoe : Enemy
    {
        private enum State
        {
            Shielding, Shooting
        }

        #region Constants
        private const int StartingHealth = 5;
        private const int ContactDamage = 4;

        private const int ShieldDuration = 90;
        private const int ShotGapDuration = 20;
        private const int NumberOfShots = 3;

        private const int BulletSpeed = 4;
        private const int BulletDamage = 2;
        #endregion

        #region Fields
        private State _currentState;

        private static Texture2D _texture;

        /// <summary>
        /// Each state maps to a one-frame animation, chosen by the current state for both updating
        /// and drawing.
        /// </summary>
        private Dictionary<State, Animation> _animationSet;

        /// <summary>
        /// _timer counts down the current phase in updates; _shotsFired counts bullets in this
        /// Shooting phase and is reset to 0 on entry.
        /// </summary>
        private int _timer;
        private int _shotsFired;
        #endregion

        #region Properties
        /// <summary>
        /// The box is 20 wide and inset 2 pixels into the 24 pixel frame, so its centre sits 12
        /// pixels right of the position.
        /// </summary>
        public override Rectangle Hitbox
        {
            get
            {
                return new Rectangle((int)_position.X + 2,
                                     (int)_position.Y,
                                     20, 24);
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

        public SniperJoe(Room room, Vector2 position)
            : base(room, position)
        {
            _currentState = State.Shielding;
            _timer = ShieldDuration;

            _health = StartingHealth;
        }

        protected override void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();

            // The shield pose is the texture's first 24 by 24 cell and the shooting pose the
            // second.
            Animation shielding = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 24, 24),
                                                Vector2.Zero, 0), 0);
            _animationSet.Add(State.Shielding, shielding);

            Animation shooting = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(24, 0, 24, 24),
                                               Vector2.Zero, 0), 0);
            _animationSet.Add(State.Shooting, shooting);
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\SniperJoe");
        }

        #region All the states

        private void Shielding()
        {
            // Turning happens only here, so the facing stays fixed for the whole volley.
            FacePlayer();

            if (--_timer <= 0)
            {
                // The first shot waits one gap, so the lowered shield shows before it.
                _currentState = State.Shooting;
                _timer = ShotGapDuration;
                _shotsFired = 0;
            }
        }

        /// <summary>
        /// Fires NumberOfShots bullets, one every ShotGapDuration updates. The next expiry after
        /// the last shot raises the shield again.
        /// </summary>
        private void Shooting()
        {
            if (--_timer <= 0)
            {
                if (_shotsFired < NumberOfShots)
                {
                    // Both the 12 pixel offset from the centre and the bullet's horizontal speed
                    // are multiplied by the integer value of _direction, so the shot's side and
                    // heading follow the facing.
                    _room.Add(new BasicBullet(_room, new Vector2(Hitbox.Center.X - 4 + (12 * (int)_direction), Hitbox.Center.Y - 4),
                                              this, BulletDamage, new Vector2(BulletSpeed * (int)_direction, 0), false));
                    ShootSound.Play();

                    _shotsFired++;
                    _timer = ShotGapDuration;
                }
                else
                {
                    // Reached on the fourth expiry, after the third shot: shots come 20, 40 and 60
                    // updates into the phase, the shield at 80.
                    _currentState = State.Shielding;
                    _timer = ShieldDuration;
                }
            }
        }
        #endregion

        #region Main Four Functions
        public override void Update(GameTime gameTime)
        {
            // Falls onto the tiles below, so it can be placed a little above the ground.
            _speed = EntityHelper.InduceGravity(_speed);
            // Only vertical collision is run, since _speed.X is never set here.
            EntityHelper.VerticalCollision(_room, Hitbox, ref _position, ref _speed);

            switch (_currentState)
            {
                case State.Shielding: Shielding(); break;

                case State.Shooting:  Shooting(); break;
            }

            // Set after the state step, so the flag matches the state reached this update,
            // including the update on which the state changes.
            _deflectBullets = _currentState == State.Shielding;

            _animationSet[_currentState].Update();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture, _animationSet[_currentState], 0.2f);
        }
        #endregion
    }
}
