/*
 * An enemy run as a timed state machine: Hiding, PoppingUp, Shooting, then Running if it should
 * run, PoppingDown, and back to Hiding. Each Update applies friction and gravity and resolves tile
 * collisions. It then runs the handler for the current state, which counts _timer down and on
 * expiry picks the next state and reloads the timer. Afterwards it sets whether bullets are
 * deflected, restarts the animation if the state changed, and faces the player unless running.
 * Initialise and LoadContent fill statics shared by every Metool, and Initialise must run before
 * construction because the constructor copies _maxHealth.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MegaManRipoff.MainGameClasses
{
    internal class Metool : Enemy
    {
        private enum State
        {
            Hiding, PoppingUp, Shooting, PoppingDown, Running
        }

        #region Fields
        /// <summary>
        /// _previousState only detects a state change, so the new state's animation can restart at
        /// frame 0; it starts as Hiding, the enum's default.
        /// </summary>
        private State _currentState,
                      _previousState;

        private static Texture2D _texture;

        /// <summary>
        /// One animation per state, built in InitialiseAnimations and picked by _currentState for
        /// update and drawing.
        /// </summary>
        private Dictionary<State, Animation> _animationSet;

        private static int _maxHealth;
        private static int _damage;

        private Random _random;
        /// <summary>
        /// Set by ApplyMovement from the tile underfoot or Tile.DEFAULT_FRICTION; Running also adds
        /// it to the run speed.
        /// </summary>
        private float _friction;

        /// <summary>
        /// Written by VerticalCollision through ref to report whether the Metool stands on
        /// something.
        /// </summary>
        private bool _floor;

        private bool _shouldRun;

        /// <summary>
        /// In Hiding it counts down to popping up; in the other states it is the time left in the
        /// state. All durations are counted in Update calls.
        /// </summary>
        private int _timer;

        private static int _outOfRangeDuration;
        private static int _shotsFiredDuration;
        private static int _poppingDuration;
        private static int _runningSpeed;
        private static int _runningDuration;
        private static int _timeAfterShootingDuration;

        private static int _bulletSpeed;
        private static int _bulletDamage;
        /// <summary>
        /// When true, PoppingUp adds two diagonal shots to the straight one.
        /// </summary>
        private static bool _bulletTriple;
        #endregion

        #region Properties
        public override Rectangle Hitbox
        {
            get
            {
                // While hidden or popping down, the box is 12 tall and starts 9 lower, matching
                // the 20x12 hiding frame drawn at offset (0, 9); otherwise it is 16x21 from the
                // top.
                if (_currentState == State.Hiding ||
                    _currentState == State.PoppingDown)
                {
                    return new Rectangle((int)_position.X + 2,
                                         (int)_position.Y + 9,
                                         16, 12);
                }

                return new Rectangle((int)_position.X + 2,
                                     (int)_position.Y,
                                     16, 21);
            }
        }

        public override int MaxHealth
        {
            get { return _maxHealth; }
        }
        public override int Damage
        {
            get { return _damage; }
        }
        #endregion

        public Metool(Room room, Vector2 position, bool shouldRun)
            : base (room, position)
        {
            _shouldRun = shouldRun;

            _currentState = State.Hiding;

            _health = _maxHealth;

            _random = new Random();
        }

        /// <summary>
        /// Sets the shared timings and bullet settings for all Metools by difficulty; unknown
        /// values fall to the middle default. Health, contact damage and bullet damage are the same
        /// on every difficulty.
        /// </summary>
        public static void Initialise(GameDifficulty gameDifficulty)
        {
            switch(gameDifficulty)
            {
                case GameDifficulty.Easy: _outOfRangeDuration = 30; _shotsFiredDuration = 70; _poppingDuration = 30;
                                          // With duration 0, a running Metool on Easy counts to -1
                                          // and leaves Running after one update.
                                          _runningSpeed = 0; _runningDuration = 0;
                                          _timeAfterShootingDuration = 90;
                                          _bulletSpeed = 3; _bulletTriple = false; break;
                case GameDifficulty.Hard: _outOfRangeDuration = 20; _shotsFiredDuration = 40; _poppingDuration = 6;
                                          _runningSpeed = 5; _runningDuration = 27;
                                          _timeAfterShootingDuration = 30;
                                          _bulletSpeed = 5; _bulletTriple = true; break;

                default: _outOfRangeDuration = 30; _shotsFiredDuration = 50; _poppingDuration = 10;
                         _runningSpeed = 4; _runningDuration = 35;
                         _timeAfterShootingDuration = 40; 
                         _bulletSpeed = 4; _bulletTriple = true; break;
            }

            _maxHealth = 1;
            _damage = 2;

            _bulletDamage = 2;
        }

        /// <summary>
        /// Each frame holds a source rectangle on the Metool sheet, an offset and an integer.
        /// </summary>
        protected override void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();

            Animation hiding = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 11, 20, 12),
                                             new Vector2(0, 9), 0), 0);
            _animationSet.Add(State.Hiding, hiding);

            Animation poppingUp = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(023, 6, 20, 17),
                                                new Vector2(0, 4), 5), 1);
            poppingUp.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(046, 02, 22, 21),
                                                                  new Vector2(-1, 0), 0));
            _animationSet.Add(State.PoppingUp, poppingUp);

            Animation shooting = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(071, 0, 20, 23),
                                               new Vector2(0, -2), 10), 1);
            shooting.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(046, 02, 22, 21),
                                                                 new Vector2(-1, 0), 0));
            _animationSet.Add(State.Shooting, shooting);

            Animation poppingDown = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(023, 06, 20, 17),
                                                  new Vector2(0, 04), 5), 1);
            // PoppingDown ends on the same rectangle and offset as Hiding, so the switch back to
            // Hiding does not jump.
            poppingDown.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 011, 20, 12),
                                                                    new Vector2(0, 9), 0));
            _animationSet.Add(State.PoppingDown, poppingDown);

            Animation running = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(194, 1, 23, 22),
                                              new Vector2(-1, -1), 06), 0);
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(046, 02, 22, 21),
                                                                new Vector2(-1, 0), 3));
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(244, 02, 20, 21),
                                                                new Vector2(00, 0), 3));
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(244, 02, 20, 21),
                                                                new Vector2(00, 0), 3));
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(267, 1, 20, 22),
                                                                new Vector2(00, -1), 6));
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(244, 02, 20, 21),
                                                                new Vector2(00, 0), 3));
            running.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(244, 02, 20, 21),
                                                                new Vector2(00, 0), 3));
            _animationSet.Add(State.Running, running);
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images/Metool");
        }

        #region Code done to get the Metool relatively on terrain

        /// <summary>
        /// Horizontal collision is resolved before vertical, and both adjust position and speed
        /// through ref.
        /// </summary>
        private void ApplyMovement()
        {
            EntityHelper.HorizontalCollision(_room, Hitbox, ref _position, ref _speed);

            Tile tile = EntityHelper.VerticalCollision(_room, Hitbox, ref _position, ref _speed, ref _floor);

            // In the air, friction returns to the default; on the floor it takes the tile's
            // friction, and if no tile is returned it keeps its last value.
            if (_floor == false)
            {
                _friction = Tile.DEFAULT_FRICTION;
            }
            else
            {
                if (tile != null)
                    _friction = tile.Friction;
            }
        }
        #endregion

        #region All the states

        /// <summary>
        /// While the player is within the radius, the timer counts down and pops the Metool up at
        /// zero. Stepping out resets it to _outOfRangeDuration, so the player must stay in range
        /// that long without a break. A new Metool starts with timer 0, so it pops up on the first
        /// update the player is in range.
        /// </summary>
        private void Hiding(float detectionRadius)
        {
            if (_room.PlayerOne != null)
            {
                if (EntityHelper.PointDistance(Hitbox.Center, _room.PlayerOne.Hitbox.Center)
                    <= detectionRadius)
                {
                    if (--_timer <= 0)
                    {
                        _currentState = State.PoppingUp;
                        _timer = _poppingDuration;
                    }
                }
                else
                {
                    _timer = _outOfRangeDuration;
                }

                // Checked after the transition, so while the player shoots, the timer (a popping
                // timer too, if it just switched) becomes _shotsFiredDuration plus 1 to 9; on the
                // default difficulty that is 51 to 59.
                if (_room.PlayerOne.IsShooting)
                {
                    _timer = _shotsFiredDuration + _random.Next(1, 10);
                }
            }
        }

        private void PoppingUp()
        {
            if (--_timer <= 0)
            {
                _currentState = State.Shooting;

                // The shot goes at 0 degrees when facing right and 180 when facing left; the
                // triple shots add 45 and 315 to that.
                int angle = 00;

                if (_direction == Direction.Left)
                {
                    angle = 180;
                }

                // Bullets start 10 pixels right and down from the position and pass false for
                // destroyOnCollision.
                _room.Add(new BasicBullet(_room, new Vector2(_position.X + 10, _position.Y + 10),
                                          this, _bulletDamage, EntityHelper.RadialToVector(_bulletSpeed, MathHelper.ToRadians(00 + angle)), false));

                if (_bulletTriple)
                {
                    _room.Add(new BasicBullet(_room, new Vector2(_position.X + 10, _position.Y + 10),
                                              this, _bulletDamage, EntityHelper.RadialToVector(_bulletSpeed, MathHelper.ToRadians(45 + angle)), false));
                    _room.Add(new BasicBullet(_room, new Vector2(_position.X + 10, _position.Y + 10),
                                              this, _bulletDamage, EntityHelper.RadialToVector(_bulletSpeed, MathHelper.ToRadians(315 + angle)), false));
                }

                ShootSound.Play();

                // A running Metool waits 66% as long; the int cast truncates, so the default 40
                // gives 26 and Hard's 30 gives 19.
                if (_shouldRun)
                    _timer = (int) (_timeAfterShootingDuration * 0.66);
                else
                    _timer = _timeAfterShootingDuration;
            }
        }

        private void Shooting()
        {
            if (--_timer <= 0)
            {
                if (_shouldRun)
                {
                    _currentState = State.Running;
                    _timer = _runningDuration;
                }
                else
                {
                    _currentState = State.PoppingDown;
                    _timer = _poppingDuration;
                }
            }
        }

        private void Running()
        {
            // X speed is recomputed each update as (run speed + friction rounded up) times
            // (int)_direction; on ice with the default difficulty that is 4 + 1 = 5. Movement
            // already ran earlier in Update, so this speed applies next update after friction is
            // applied to it.
            _speed.X = (float)(_runningSpeed + Math.Ceiling(_friction)) * (int)_direction; 

            if (--_timer <= 0)
            {
                _currentState = State.PoppingDown;
                _timer = _poppingDuration;
            }
        }

        private void PoppingDown()
        {
            if (--_timer <= 0)
            {
                _currentState = State.Hiding;
                // Hiding then waits shots-fired plus after-shooting time (50 + 40 = 90 by
                // default), unless the player leaves range, which resets it to
                // _outOfRangeDuration.
                _timer = _shotsFiredDuration + _timeAfterShootingDuration;
            }
        }
        #endregion

        #region Animation and Deflectable Functions
        private void UpdatePreviousState()
        {
            if (_currentState != _previousState)
            {
                // Runs after the state handler, so a new state's animation is at frame 0 before
                // its first Update this same frame.
                _animationSet[_currentState].ToFrame(00);
            }

            _previousState = _currentState;
        }

        private void ChangeDeflectStatus()
        {
            // Bullets are deflected only in Hiding and PoppingDown, the states that use the
            // shrunken hitbox.
            switch (_currentState)
            {
                case State.Hiding:
                case State.PoppingDown: _deflectBullets = true; break;

                default: _deflectBullets = false; break;
            }
        }
        #endregion

        #region Main Four Functions
        public override void Update(GameTime gameTime)
        {
            // Friction and gravity change speed before collision resolves it, and all of this
            // comes before the state logic.
            _speed = EntityHelper.InduceFriction(_speed, _friction);
            _speed = EntityHelper.InduceGravity(_speed);
            ApplyMovement();

            switch(_currentState)
            {
                // 210 is compared with the distance between the two hitbox centres.
                case State.Hiding:      Hiding(210); break;

                case State.PoppingUp:   PoppingUp(); break;

                case State.Shooting:    Shooting(); break;

                case State.Running:     Running(); break;

                case State.PoppingDown: PoppingDown(); break;
            }

            ChangeDeflectStatus();
            UpdatePreviousState();

            // Facing is frozen while running, so the Metool keeps running the way it faced when it
            // started.
            if (_currentState != State.Running)
                FacePlayer();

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
