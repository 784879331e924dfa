/*
 * An enemy that climbs up a vertically scrolling room. While it moves it holds the camera on
 * itself. Once it nears the top of the room it stops, plays a thud and shakes the camera, and from
 * then on it passes the camera between the player and itself. The static Initialise and
 * LoadContent must run before any instance is built or drawn, because the constructor reads
 * _maxHealth and Draw reads _texture. Each State has its own Animation, which Update advances and
 * Draw renders.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// IFocusable lets the room's camera take this enemy as its Focus, which it reads through
    /// FocusPoint.
    /// </summary>
    class BigEvilKillingThing : Enemy, IFocusable
    {
        private enum State { Moving, Stopped }

        private static Texture2D _texture;

        private State _currentState;

        private Dictionary<State, Animation> _animationSet;

        private static int _maxHealth, _damage;
        private static float _maxSpeed, _accel;

        private static SoundEffect _thudSound;

        /// <summary>
        /// Both hitbox variants end at the same bottom edge, position.Y + 112 (debug 16 + 96,
        /// normal 8 + 104), so the stopping check in DetectEndOfRoom fires at the same height in
        /// either build.
        /// </summary>
        public override Rectangle Hitbox
        {
            get
            {
                if (Game1.DEBUG)
                    return new Rectangle((int)_position.X, (int)_position.Y + 16, 512, 96);
                else
                    return new Rectangle((int)_position.X, (int)_position.Y + 8, 512, 104);
            }
        }

        public override int Damage { get { return _damage; } }

        public Vector2 FocusPoint
        {
            get
            {
                // The point sits half a camera height above the hitbox bottom. For example, a
                // bottom at 592 with a 480-high view gives Y = 352.
                return new Vector2(this.Hitbox.Center.X, this.Hitbox.Bottom - _room.Camera.Area.Height / 2);
            }
        }

        public BigEvilKillingThing(Room room, Vector2 position) : base(room, position)
        {
            // _health comes from the static _maxHealth, which stays 0 until Initialise has run.
            _health = _maxHealth;
            _currentState = State.Moving;
        }

        public static void Initialise(GameDifficulty gameDifficulty)
        {
            // The acceleration is negative, so _speed.Y grows more negative and the enemy rises up
            // the screen. Harder settings climb faster, and Normal also serves any unlisted
            // difficulty.
            switch(gameDifficulty)
            {
                case GameDifficulty.Easy:
                    _maxSpeed = 0.25f;
                    _accel = -0.0012f;
                    break;
                case GameDifficulty.Hard:
                    _maxSpeed = 0.6f;
                    _accel = -0.009f;
                    break;
                case GameDifficulty.Normal:
                default:
                    _maxSpeed = 0.4f;
                    _accel = -0.003f;
                    break;
            }
            _maxHealth = 10000;
            _damage = 10000;
        }

        protected override void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();

            if (Game1.DEBUG)
            {
                // The (0, 16) offset lines the debug frame up with the debug hitbox.
                Animation debugAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 512, 96), new Vector2(0, 16), 0), 0);
                _animationSet.Add(State.Moving, debugAnimation);
                _animationSet.Add(State.Stopped, debugAnimation);
            }
            else
            {
                Animation movingAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 512, 125), Vector2.Zero, 0), 0);
                _animationSet.Add(State.Moving, movingAnimation);

                Animation stoppedAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 512, 125), Vector2.Zero, 5), 0);
                stoppedAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 125, 512, 125), Vector2.Zero, 5));
                stoppedAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 250, 512, 125), Vector2.Zero, 0));
                _animationSet.Add(State.Stopped, stoppedAnimation);
            }
        }

        /// <summary>
        /// Loads the content for this instance.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            if (Game1.DEBUG)
                _texture = content.Load<Texture2D>("Images\\BigEvilKillingThingDebug");
            else
                _texture = content.Load<Texture2D>("Images\\BigEvilKillingThing");
            _thudSound = content.Load<SoundEffect>("Sounds\\Thud");
        }
        
        /// <summary>
        /// Handles falling.
        /// </summary>
        private void Movement()
        {
            // Once the speed magnitude reaches _maxSpeed the check fails and the speed stays
            // fixed. From zero speed on Normal, 0.4 / 0.003 means the clamp caps it on the 134th
            // update.
            if (System.Math.Abs(_speed.Y) < _maxSpeed)
                _speed.Y = MathHelper.Clamp(_speed.Y + _accel, -_maxSpeed, _maxSpeed);
            _position += _speed;
        }

        /// <summary>
        /// Detects when BigEvilKillingThing reaches the end of its current room's vertical descent
        /// and stops descending.
        /// </summary>
        private void DetectEndOfRoom()
        {
            // While the bottom is still lower than one camera height below the room's top, nothing
            // happens. With the room top at 0 and a 480-high view, it stops once its bottom is at
            // or above 480.
            if (this.Hitbox.Bottom > _room.Area.Top + _room.Camera.Area.Height)
            {
                ;
            }
            else
            {
                if (_currentState != State.Stopped)
                {
                    _currentState = State.Stopped;
                    
                    _thudSound.Play();
                    _room.Camera.StartShaking();
                }
                // The camera only goes back to the player while the player is not dying.
                if (_room.PlayerOne.CurrentState != Player.State.Dying)
                {
                    _room.Camera.Focus = _room.PlayerOne;
                }
            }
        }

        /// <summary>
        /// Keeps the camera at the top of the vertically scrolling room, showing both
        /// captured characters.
        /// </summary>
        private void KeepCameraAtTop()
        {
            // The camera follows the player only while the player's focus point is in the upper
            // half of the room's first screen; otherwise it falls back to this enemy.
            if (_room.PlayerOne.CurrentState != Player.State.Dying
                && _room.PlayerOne.FocusPoint.Y < _room.Area.Top + _room.Camera.Area.Height / 2)
            {
                _room.Camera.Focus = _room.PlayerOne;
            }
            else
            {
                _room.Camera.Focus = this;
            }
            System.Diagnostics.Debug.WriteLine(_room.Camera.Focus);
        }

        public override void Update(GameTime gameTime)
        {
            if (_currentState == State.Moving)
            {
                // While moving, the camera is taken back every frame, so nothing else can hold it
                // during the climb.
                if (_room.Camera.Focus != this)
                {
                    _room.Camera.Focus = this;
                }

                Movement();
                DetectEndOfRoom();
            }
            else
            {
                KeepCameraAtTop();
            }

            _animationSet[_currentState].Update();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Each frame carries its own source rectangle and draw offset, which is how the debug
            // frame is shifted down by 16.
            Rectangle frame = _animationSet[_currentState].CurrentFrame.Item1;
            Vector2 offset = _animationSet[_currentState].CurrentFrame.Item2;
            spriteBatch.Draw(_texture, _position + offset, frame, Color.White);
        }
    }
}
