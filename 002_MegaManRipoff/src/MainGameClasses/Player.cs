/*
 * Drives the player character each frame: it turns input into velocity, applies friction, gravity
 * and tile collision, keeps the player inside the camera view or starts a room scroll, and
 * resolves contact with enemies, items and enemy bullets. It then derives a movement state, which
 * picks sounds and an animation. Difficulty values, lives, the sprite sheet and the sounds are
 * static and shared by every Player, so Initialise must run before any Player is built and
 * LoadContent before anything is drawn or played. Healing and death hand control to the Level
 * through events, and the level's state decides when healing steps or the death explosion happen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using MegaManRipoff.UI;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A HealthyEntity the camera can follow; per-instance fields hold motion and timers, while
    /// static fields hold settings shared by all players.
    /// </summary>
    class Player : HealthyEntity, IFocusable
    {
        #region Enumerations
        /// <summary>
        /// Movement states; together with the shooting flag they key the animation table, and
        /// changes between them trigger sounds.
        /// </summary>
        public enum State
        {
            Standing = 0,
            Running = 1,
            Jumping = 2,
            Falling = 3,
            Hurt = 4,
            Sliding = 5,
            Dying = 6,
            Dead = 7,
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Raised by HealHealth when a heal starts and by Healing when the target is reached;
        /// Healing throws unless the level is in PlayerHealing, so whoever starts a heal must put
        /// the level in that state.
        /// </summary>
        public event StartHealing OnStartHealing;
        public event FinishHealing OnFinishHealing;
        /// <summary>
        /// OnDeath is raised once from Die; OnCakeCollect is raised when a Cake item is touched.
        /// </summary>
        public event Death OnDeath;
        public event CakeCollect OnCakeCollect;
        #endregion

        #region Constants
        /// <summary>
        /// Per-frame speed terms in pixels; JumpSpeed is negative because upward movement lowers Y,
        /// and the durations count Update calls.
        /// </summary>
        private const float DefaultAccel = 0.9f;
        private const float IceAccel = 0.2f;
        private const float DefaultFriction = 0.7f;
        private const int JumpSpeed = -12;
        private const int ShootDuration = 20;
        private const int BulletSpeed = 6;
        private const int SlideDuration = 25;
        private const int HealingGapDuration = 4;
        #endregion

        #region Fields
        protected Level _level;

        /// <summary>
        /// The previous state is the one from the last frame; sound triggers and animation rewinds
        /// compare the two.
        /// </summary>
        private State _currentState;
        private State _previousState;

        private static Texture2D _texture;
        /// <summary>
        /// Keyed by (state, shooting flag), so each state can have a separate shooting pose.
        /// </summary>
        private Dictionary<Tuple<State, bool>, Animation> _animationSet;

        /// <summary>
        /// X caps running speed at 4 and also sets slide speed, which is one more than the cap.
        /// </summary>
        private Vector2 _maxSpeed;
        /// <summary>
        /// Acceleration and friction follow the tile underfoot; ApplyMovement resets both to the
        /// defaults whenever the player is airborne.
        /// </summary>
        private float _accel;
        private float _friction;
        /// <summary>
        /// _floor is written by the vertical collision pass; _hasJumped blocks a new jump until the
        /// jump button is released, so holding it does not jump again on landing.
        /// </summary>
        private bool _floor;
        private bool _hasJumped;

        private int _health;
        private static int _maxHealth;
        /// <summary>
        /// Target value that Healing counts _health up to, one point at a time.
        /// </summary>
        private int _newHealth;

        /// <summary>
        /// Live bullets this player has on screen; it rises on firing, falls when a bullet raises
        /// OnBulletRemove, and is zeroed after a room scroll.
        /// </summary>
        private int _numberOfBullets;
        private static int _numberOfBulletsMax;

        /// <summary>
        /// Static, so lives carry across Player instances; only Initialise resets it to 3.
        /// </summary>
        private static int _lives;

        /// <summary>
        /// While _hurtTimer is positive the player is Hurt; when it reaches zero _invincibiltyTimer
        /// starts, during which contact damage is ignored and Draw blinks the sprite.
        /// </summary>
        private int _hurtTimer;
        private static int _hurtDuration;

        private int _invincibiltyTimer;
        private static int _invincibilityDuration;

        /// <summary>
        /// _shootTimer keeps the shooting pose for 20 frames after a shot; _slideTimer counts down
        /// the frames left in a slide.
        /// </summary>
        private int _shootTimer;
        private int _slideTimer;

        /// <summary>
        /// Frames left before the next single point of healing.
        /// </summary>
        private int _healingGapTimer;

        private static SoundEffect _jumpSound;
        private static SoundEffect _landSound;
        private static SoundEffect _slideSound;
        private static SoundEffect _shootSound;
        private static SoundEffect _hurtSound;
        private static SoundEffect _deathSound;
        private static SoundEffect _healingSound;
        private static SoundEffect _extraLifeSound;
        #endregion

        #region Properties
        public Vector2 FocusPoint
        {
            // The offset (17, 20) is half of the 34 by 40 standing frame, so this is the sprite's
            // centre rather than its top-left position.
            get { return new Vector2(_position.X + 17, _position.Y + 20); }
        }
        public override Rectangle Hitbox
        {
            get
            {
                // Sliding swaps the 18 by 36 box for a low 32 by 16 box. Both end at position.Y +
                // 39 (3 + 36 and 23 + 16), so the feet stay on the same line and only the head
                // clearance changes.
                if (_currentState != State.Sliding)
                {
                    return new Rectangle((int)_position.X + 8, (int)_position.Y + 3, 18, 36);
                }
                else
                {
                    return new Rectangle((int)_position.X + 1, (int)_position.Y + 23, 32, 16);
                }
            }
        }
        public override int Health
        {
            get { return _health; }
            // Caps at the shared maximum but sets no lower bound; code inside this class writes
            // _health directly.
            set { _health = Math.Min(value, _maxHealth); }
        }
        public override int MaxHealth
        {
            get { return _maxHealth; }
        }
        public static int Lives
        {
            get { return _lives; }
        }
        public State CurrentState
        {
            get { return _currentState; }
        }
        public State PreviousState
        {
            get { return _previousState; }
        }
        public bool IsShooting
        {
            // True for the 20 frames after a shot; it selects the shooting variant of each
            // animation.
            get { return _shootTimer > 0; }
        }
        #endregion

        #region Constructor & Initialisation
        /// <summary>
        /// Copies the static _maxHealth, so Initialise must already have run or health starts at 0.
        /// </summary>
        public Player(Level level, Room room, Vector2 position)
            : base(room, position)
        {
            _level = level;

            _maxSpeed = new Vector2(4, 12);
            _friction = Player.DefaultFriction;
            _accel = Player.DefaultAccel;
            _floor = true;
            _hasJumped = false;

            _currentState = State.Standing;
            _previousState = State.Standing;

            _direction = Direction.Right;

            _health = _maxHealth;
        }
        public static void Initialise(Microsoft.Xna.Framework.GamerServices.GameDifficulty gameDifficulty)
        {
            // Sets the shared difficulty values and resets lives to 3. Normal and any unlisted
            // value share the default branch; Easy keeps 28 health with 90 invincible frames,
            // while Hard halves health to 14 and gives only 20.
            switch (gameDifficulty)
            {
                case Microsoft.Xna.Framework.GamerServices.GameDifficulty.Easy:
                    _maxHealth = 28;
                    _hurtDuration = 20;
                    _invincibilityDuration = 90;
                    _numberOfBulletsMax = 3;
                    break;
                case Microsoft.Xna.Framework.GamerServices.GameDifficulty.Hard:
                    _maxHealth = 14;
                    _hurtDuration = 30;
                    _invincibilityDuration = 20;
                    _numberOfBulletsMax = 3;
                    break;
                case Microsoft.Xna.Framework.GamerServices.GameDifficulty.Normal:
                default:
                    _maxHealth = 28;
                    _hurtDuration = 30;
                    _invincibilityDuration = 60;
                    _numberOfBulletsMax = 3;
                    break;
            }
            _lives = 3;
        }
        protected override void InitialiseAnimations()
        {
            // Builds one animation per (state, shooting) pair; each frame is a source rectangle on
            // the sprite sheet, a draw offset and a duration. All 16 keys are filled, with Hurt,
            // Dying, Sliding and Dead sharing one animation for both flags, because Update, Draw
            // and UpdatePreviousState index the table without checking that the key exists.
            _animationSet = new Dictionary<Tuple<State, bool>, Animation>();

            // Idle loop: long holds on one pose (120 and 100 frames) broken up by short frames of
            // 3 to 15.
            Animation standingAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(209, 11, 34, 40), Vector2.Zero, 120), 0);
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(253, 11, 34, 40), Vector2.Zero, 5));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(209, 11, 34, 40), Vector2.Zero, 100));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(253, 11, 34, 40), Vector2.Zero, 5));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(209, 11, 34, 40), Vector2.Zero, 15));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(47, 61, 34, 40), Vector2.Zero, 3));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(87, 61, 34, 40), Vector2.Zero, 15));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(127, 61, 34, 40), Vector2.Zero, 3));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(167, 61, 34, 40), Vector2.Zero, 3));
            standingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(208, 61, 34, 40), Vector2.Zero, 15));
            _animationSet.Add(new Tuple<State, bool>(State.Standing, false), standingAnim);

            // Shooting while standing is a single still frame drawn 2 pixels lower.
            Animation standingShootAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(38, 348, 45, 38), new Vector2(0, 2), 0), 0);
            _animationSet.Add(new Tuple<State, bool>(State.Standing, true), standingShootAnim);

            // The per-frame offsets shift each running pose so that frames of different widths
            // line up on the same position.
            Animation runningAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(40, 107, 26, 37), new Vector2(1, 1), 3), 0);
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(74, 107, 33, 37), new Vector2(-5, 1), 4));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(117, 107, 44, 38), new Vector2(-10, 1), 6));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(170, 107, 34, 36), new Vector2(-7, 2), 4));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(216, 107, 27, 37), new Vector2(1, 2), 3));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(253, 109, 25, 35), new Vector2(2, 4), 3));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(293, 107, 26, 37), new Vector2(1, 2), 4));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(334, 109, 37, 35), new Vector2(-5, 2), 6));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(384, 107, 28, 37), new Vector2(-1, 2), 4));
            runningAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(427, 109, 25, 35), new Vector2(2, 4), 3));
            _animationSet.Add(new Tuple<State, bool>(State.Running, false), runningAnim);

            Animation runningShootAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(36, 159, 36, 37), new Vector2(1, 1), 3), 0);
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(75, 159, 42, 37), new Vector2(-5, 1), 4));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(122, 158, 47, 38), new Vector2(-10, 1), 6));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(174, 160, 42, 36), new Vector2(-7, 2), 4));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(221, 159, 37, 37), new Vector2(1, 2), 3));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(263, 161, 35, 35), new Vector2(2, 4), 3));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(304, 159, 37, 37), new Vector2(1, 2), 4));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(346, 161, 43, 35), new Vector2(-5, 2), 6));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(395, 159, 39, 37), new Vector2(-1, 2), 4));
            runningShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(441, 161, 36, 35), new Vector2(2, 4), 3));
            _animationSet.Add(new Tuple<State, bool>(State.Running, true), runningShootAnim);

            Animation jumpingAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(48, 226, 26, 37), new Vector2(3, 2), 2), 0);
            jumpingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(82, 215, 30, 48), new Vector2(0, 0), 2));
            jumpingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(117, 212, 29, 51), new Vector2(2, -1), 2));
            jumpingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(155, 209, 30, 54), new Vector2(1, -2), 3));
            jumpingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(196, 210, 31, 53), new Vector2(1, -1), 0));
            _animationSet.Add(new Tuple<State, bool>(State.Jumping, false), jumpingAnim);

            Animation jumpingShootAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(248, 222, 36, 37), new Vector2(3, 2), 2), 0);
            jumpingShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(289, 211, 40, 48), new Vector2(0, 0), 2));
            jumpingShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(336, 208, 38, 51), new Vector2(2, -1), 2));
            jumpingShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(381, 205, 39, 54), new Vector2(1, -2), 3));
            jumpingShootAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(428, 206, 38, 53), new Vector2(1, -1), 0));
            _animationSet.Add(new Tuple<State, bool>(State.Jumping, true), jumpingShootAnim);

            // Falling holds the final jump pose, using the same rectangle and offset as the last
            // frame of jumpingAnim.
            Animation fallingAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(196, 210, 31, 53), new Vector2(1, -1), 0), 0);
            _animationSet.Add(new Tuple<State, bool>(State.Falling, false), fallingAnim);

            Animation fallingShootAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(428, 206, 38, 53), new Vector2(1, -1), 0), 0);
            _animationSet.Add(new Tuple<State, bool>(State.Falling, true), fallingShootAnim);

            Animation hurtAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(70, 405, 32, 43), new Vector2(0, -2), 2), 2);
            hurtAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(112, 397, 48, 56), new Vector2(-8, -10), 1));
            hurtAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(167, 398, 36, 48), new Vector2(-2, -4), 2));
            hurtAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(210, 399, 36, 48), new Vector2(-2, -4), 2));
            _animationSet.Add(new Tuple<State, bool>(State.Hurt, false), hurtAnim);
            _animationSet.Add(new Tuple<State, bool>(State.Hurt, true), hurtAnim);

            Animation dyingAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(210, 399, 36, 48), new Vector2(-2, -4), 0), 0);
            _animationSet.Add(new Tuple<State, bool>(State.Dying, false), dyingAnim);
            _animationSet.Add(new Tuple<State, bool>(State.Dying, true), dyingAnim);

            Animation slidingAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(48, 291, 29, 36), new Vector2(3, 4), 2), 2);
            slidingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(86, 299, 48, 28), new Vector2(-5, 13), 3));
            slidingAnim.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(145, 300, 44, 28), new Vector2(-1, 13), 0));
            _animationSet.Add(new Tuple<State, bool>(State.Sliding, false), slidingAnim);
            _animationSet.Add(new Tuple<State, bool>(State.Sliding, true), slidingAnim);

            // Dead uses an empty source rectangle, which gives Draw a frame to look up after death
            // while covering no pixels of the sheet.
            Animation deadAnim = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(), Vector2.Zero, 0), 0);
            _animationSet.Add(new Tuple<State, bool>(State.Dead, false), deadAnim);
            _animationSet.Add(new Tuple<State, bool>(State.Dead, true), deadAnim);
        }
        public static void LoadContent(ContentManager content)
        {
            // Loads into static fields shared by all players; this must run before any Draw or
            // sound playback.
            _texture = content.Load<Texture2D>(@"Images\MegaMan7");
            _jumpSound = content.Load<SoundEffect>(@"Sounds\PlayerJump");
            _landSound = content.Load<SoundEffect>(@"Sounds\PlayerLand");
            _slideSound = content.Load<SoundEffect>(@"Sounds\PlayerSlide");
            _shootSound = content.Load<SoundEffect>(@"Sounds\PlayerShoot");
            _hurtSound = content.Load<SoundEffect>(@"Sounds\PlayerHurt");
            _deathSound = content.Load<SoundEffect>(@"Sounds\PlayerDeath");
            _healingSound = content.Load<SoundEffect>(@"Sounds\Healing");
            _extraLifeSound = content.Load<SoundEffect>(@"Sounds\PlayerExtraLife");
        }
        #endregion

        #region Routines
        /// <summary>
        /// Turns held and pressed buttons into speed, facing, jumps, slides and shots. All input is
        /// ignored while Hurt, so the knockback speed set by GetHurt is kept.
        /// </summary>
        private void InduceInput()
        {
            if (_currentState != State.Hurt)
            {
                if (InputHelper.IsLeftHeld() && !InputHelper.IsRightHeld())
                {
                    // Changing direction during a slide still turns the player, and
                    // UpdateCurrentState rebuilds the slide speed from _direction, so the slide
                    // reverses.
                    if (_currentState != State.Sliding)
                    {
                        // The step is acceleration plus the current friction, 0.9 + 0.7 = 1.6 on
                        // default ground, clamped at -4; InduceFriction runs after this in the
                        // same Update.
                        _speed.X = Math.Max(_speed.X - (_accel + _friction), -_maxSpeed.X);
                    }
                    _direction = Direction.Left;
                }
                else if (InputHelper.IsRightHeld() && !InputHelper.IsLeftHeld())
                {
                    if (_currentState != State.Sliding)
                    {
                        _speed.X = Math.Min(_speed.X + (_accel + _friction), _maxSpeed.X);
                    }
                    _direction = Direction.Right;
                }
                // A jump needs a fresh press without Down held (Down plus jump means slide),
                // contact with the ground, and a release since the last jump.
                if (InputHelper.IsJumpPressed() && !InputHelper.IsDownHeld() && _floor && !_hasJumped)
                {
                    // While sliding, a jump is allowed only if the standing-size hitbox would not
                    // overlap a solid tile, so the player cannot stand up into a low ceiling;
                    // jumping also cancels the slide.
                    if ((_currentState != State.Sliding) || (_currentState == State.Sliding && EntityHelper.CheckForSolidTiles(_room, new Rectangle((int)_position.X + 8, (int)_position.Y + 3, 18, 36)) == null))
                    {
                        _hasJumped = true;
                        _speed.Y = JumpSpeed;
                        _slideTimer = 0;
                    }
                }
                // Releasing jump while rising adds 4 to the upward speed each frame, capped at 0,
                // which gives a shorter hop: one release frame takes -12 to -8 before gravity.
                if (!InputHelper.IsJumpHeld())
                {
                    if (_speed.Y < 0)
                    {
                        _speed.Y = Math.Min(_speed.Y + 4f, 0);
                    }
                    _hasJumped = false;
                }
                // Down plus jump starts a 25-frame slide only if none is running; being airborne
                // is handled by UpdateCurrentState, which clears _slideTimer when off the floor.
                if (InputHelper.IsJumpPressed() && InputHelper.IsDownHeld())
                {
                    if (!(_slideTimer > 0))
                    {
                        _slideTimer = Player.SlideDuration;
                    }
                }
                // Sliding and Dying block shots, and at most _numberOfBulletsMax bullets may be
                // alive at once.
                if (InputHelper.IsShootPressed()
                    && _currentState != State.Hurt
                    && _currentState != State.Dying
                    && _currentState != State.Sliding)
                {
                    if (_numberOfBullets < _numberOfBulletsMax)
                    {
                        // The bullet spawns 18 pixels ahead of the hitbox centre on the facing
                        // side and 5 pixels above it, moving 6 pixels per frame with the
                        // direction's integer value as its sign.
                        BasicBullet bullet = new BasicBullet(_room, new Vector2(Hitbox.Center.X + (18 * (int)_direction), Hitbox.Center.Y - 5), this, 1, new Vector2((int)_direction * BulletSpeed, 0), true);
                        _room.Add(bullet);
                        _shootTimer = Player.ShootDuration;
                        _numberOfBullets++;
                        // The slot is given back by bullet_OnBulletRemove, which also unsubscribes
                        // itself from that bullet.
                        bullet.OnBulletRemove += new BulletRemove(bullet_OnBulletRemove);
                    }
                }
            }
        }
        private void InduceFriction()
        {
            // No friction while Hurt or Sliding, so knockback and slide speed stay as they were
            // set.
            if (_currentState != State.Hurt && _currentState != State.Sliding)
            {
                _speed = EntityHelper.InduceFriction(_speed, _friction);
            }
        }
        private void ApplyMovement()
        {
            // Resolves X before Y against the room's tiles; the tile found by the vertical pass
            // sets how the surface feels.
            EntityHelper.HorizontalCollision(_room, Hitbox, ref _position, ref _speed);
            Tile tile = EntityHelper.VerticalCollision(_room, Hitbox, ref _position, ref _speed, ref _floor);
            if (!_floor)
            {
                _friction = Player.DefaultFriction;
                _accel = Player.DefaultAccel;
            }
            else if(tile != null)
            {
                _friction = tile.Friction;
                // Other tile types take their friction but keep the previous acceleration.
                if (tile is SolidTile) _accel = Player.DefaultAccel;
                else if (tile is IceTile) _accel = Player.IceAccel;
            }
        }
        /// <summary>
        /// Derives the state from timers, ground contact and input. Dying is frozen here except
        /// that shooting is cancelled, and Hurt overrides everything until its timer runs out.
        /// </summary>
        private void UpdateCurrentState()
        {
            if (_currentState != State.Dying)
            {
                if (_hurtTimer <= 0)
                {
                    if (!_floor)
                    {
                        // A vertical speed of exactly zero in the air counts as Falling.
                        if (_speed.Y < 0)
                        {
                            _currentState = State.Jumping;
                        }
                        else
                        {
                            _currentState = State.Falling;
                        }
                        // Leaving the ground ends any slide.
                        _slideTimer = 0;
                    }
                    else
                    {
                        if (_slideTimer <= 0)
                        {
                            // Exactly one of left and right (XOR) means Running; during boss
                            // introduction and the boss death states the player shows Standing
                            // even if a direction is held.
                            if ((InputHelper.IsLeftHeld() ^ InputHelper.IsRightHeld())
                                && (_level.CurrentState != Level.State.BossIntroduction
                                && _level.CurrentState != Level.State.BossDeath
                                && _level.CurrentState != Level.State.BossDeathAftermath))
                            {
                                _currentState = State.Running;
                            }
                            else
                            {
                                _currentState = State.Standing;
                            }
                        }
                        else
                        {
                            _currentState = State.Sliding;
                            _shootTimer = 0; //cannot shoot while sliding
                            // With an X cap of 4 the slide moves 5 pixels per frame in the facing
                            // direction.
                            _speed.X = (int)_direction * (_maxSpeed.X + 1); //mega man slides faster than he runs
                            if (--_slideTimer == 0)//if timer runs out while megaman is sliding under tile then prolong
                            {
                                // Setting the timer to 1 keeps Sliding for one more frame, and the
                                // check repeats each frame until the standing box is clear.
                                if (EntityHelper.CheckForSolidTiles(_room, new Rectangle((int)_position.X + 8, (int)_position.Y + 3, 18, 36)) != null) _slideTimer = 1;
                            }
                        }
                    }
                    // Invincibility only counts down outside the hurt phase, so its full length
                    // comes after the knockback.
                    if (_invincibiltyTimer > 0)
                    {
                        _invincibiltyTimer--;
                    }
                }
                else
                {
                    if (_currentState != State.Hurt)
                    {
                        _currentState = State.Hurt;
                    }
                    _shootTimer = 0; //cannot shoot while hurt
                    // Invincibility starts only when the hurt phase ends; on Normal that is 30
                    // hurt frames followed by 60 invincible ones.
                    if (--_hurtTimer == 0)
                    {
                        _invincibiltyTimer = _invincibilityDuration;
                    }
                }
                // Decremented after InduceInput set it, so on the frame of a shot it already reads
                // 19 when PlaySoundEffects runs.
                if (_shootTimer > 0)
                {
                    _shootTimer--;
                }
            }
            else
            {
                _shootTimer = 0;
            }
        }
        /// <summary>
        /// Plays a sound on entry into a state, comparing with the previous frame's state, so each
        /// sound plays once per transition.
        /// </summary>
        private void PlaySoundEffects()
        {
            if (_previousState != State.Jumping && _currentState == State.Jumping)
            {
                _jumpSound.Play();
            }
            // Landing counts as moving from Jumping or Falling into any grounded state, including
            // going straight into a slide.
            if ((_previousState == State.Jumping || _previousState == State.Falling) && (_currentState == State.Standing || _currentState == State.Running || _currentState == State.Sliding))
            {
                _landSound.Play();
            }
            if (_previousState != State.Sliding && _currentState == State.Sliding)
            {
                _slideSound.Play();
            }
            if (_previousState != State.Hurt && _currentState == State.Hurt)
            {
                _hurtSound.Play();
            }
            // True only on the frame of a shot: InduceInput set 20 and UpdateCurrentState lowered
            // it to 19 before this check.
            if (_shootTimer >= Player.ShootDuration - 1)
            {
                _shootSound.Play();
            }
        }
        /// <summary>
        /// Rewinds the newly entered animation to its first frame; it must run after
        /// PlaySoundEffects, which still needs the old previous state.
        /// </summary>
        private void UpdatePreviousState()
        {
            if (_currentState != _previousState)
            {
                _animationSet[new Tuple<State, bool>(_currentState, IsShooting)].ToFrame(0);
            }
            _previousState = _currentState;
        }
        /// <summary>
        /// Keeps the player inside the camera area, starts a room scroll at an edge that leads to
        /// the next room, and kills the player after falling off the bottom.
        /// </summary>
        private void DetectCameraEdges()
        {
            if (!_room.Camera.Area.Intersects(Hitbox))
            {
                // Death needs the hitbox fully out of view and the top-left more than 8 pixels
                // below the camera's bottom edge; the return stops a scroll from starting on the
                // same frame.
                if (_position.Y > _room.Camera.Area.Bottom + 8)
                {
                    Die();
                    return;
                }
            }
            if (Hitbox.Right >= _room.Camera.Area.Right)
            {
                // Scrolls only when the next room is to the right, this player is the camera's
                // focus and no scroll is running; invincibility is cleared, and a handler moves
                // the player into the new room when the scroll ends.
                if((_room.NextRoomLocation == NextRoomLocation.TopRight || _room.NextRoomLocation == NextRoomLocation.BottomRight)
                    && _room.Camera.Focus == this && !_room.Camera.IsScrolling)
                {
                    _room.Camera.StartScrolling(ScrollDirection.Right, Level.SCROLL_DURATION);
                    _invincibiltyTimer = 0;
                    _room.Camera.OnScrollFinish += new ScrollFinish(GameCamera_OnScrollFinish);
                }
                else
                {
                    // Otherwise the player is pushed left by the size of its horizontal speed,
                    // floored to a whole pixel.
                    _position = new Vector2((float)Math.Floor(_position.X - Math.Abs(_speed.X)), _position.Y);
                }
            }
            if (Hitbox.Left <= _room.Camera.Area.Left)
            {
                _position = new Vector2((float)Math.Ceiling(_position.X + Math.Abs(_speed.X)), _position.Y);
            }
            if (Hitbox.Top <= _room.Camera.Area.Top)
            {
                // The top edge is enforced only once the hitbox bottom is 16 pixels above the
                // camera's top edge, so a jump may carry the player partly out of view.
                if (Hitbox.Bottom <= _room.Camera.Area.Top - 16)
                {
                    _position = new Vector2(_position.X, (float)Math.Ceiling(_position.Y + Math.Abs(_speed.Y)));
                }
            }
            // Scrolling down follows the same rules as the right edge, for a next room below.
            if (Hitbox.Bottom >= _room.Camera.Area.Bottom && _room.NextRoomLocation == NextRoomLocation.Down
                    && _room.Camera.Focus == this && !_room.Camera.IsScrolling)
            {
                _room.Camera.StartScrolling(ScrollDirection.Down, Level.SCROLL_DURATION);
                _invincibiltyTimer = 0;
                _room.Camera.OnScrollFinish += new ScrollFinish(GameCamera_OnScrollFinish);
            }
        }
        /// <summary>
        /// Handles only the first entity whose hitbox overlaps: enemies hurt the player unless
        /// invincible, and items apply their effect and are removed. Nothing is checked while Hurt
        /// or Dying.
        /// </summary>
        private void CollideWithEntities()
        {
            if (_currentState != State.Hurt && _currentState != State.Dying)
            {
                foreach (Entity e in _room.Entities)
                {
                    if (Hitbox.Intersects(e.Hitbox))
                    {
                        if (e is Enemy)
                        {
                            if (_invincibiltyTimer <= 0)
                            {
                                Enemy enemy = e as Enemy;
                                GetHurt(enemy.Damage);
                            }
                        }
                        // Every Item is removed on touch, including a health item taken at full
                        // health, which HealHealth ignores.
                        if (e is Item)
                        {
                            if (e is SmallHealth)
                            {
                                SmallHealth smallHealth = e as SmallHealth;
                                HealHealth(smallHealth.HealthBoost);
                            }
                            else if (e is LargeHealth)
                            {
                                LargeHealth largeHealth = e as LargeHealth;
                                HealHealth(largeHealth.HealthBoost);
                            }
                            else if (e is ExtraLife)
                            {
                                // Lives are static, so an extra life carries over to later Player
                                // instances.
                                _lives++;
                                _extraLifeSound.Play();
                            }
                            else if (e is Cake)
                            {
                                if (OnCakeCollect != null) OnCakeCollect(this, new EventArgs());
                            }
                            _room.Remove(e);
                        }
                        break; //can't collide with more than one entity
                    }
                }
            }
        }
        /// <summary>
        /// Only enemy-owned bullets hurt, and only when not Hurt and not invincible; at most one
        /// hit is taken per frame.
        /// </summary>
        private void CollideWithBullets()
        {
            Bullet bulletToRemove = null;
            foreach (Bullet b in _room.Bullets)
            {
                if ((b.BulletOwner is Enemy && Hitbox.Intersects(b.Hitbox) && _currentState != State.Hurt) && _invincibiltyTimer <= 0)
                {
                    GetHurt(b.Damage);
                    if (b.DestroyOnCollision)
                    {
                        bulletToRemove = b;
                    }
                    break; //can't collide with more than one bullets
                }
            }
            // The hit bullet is removed after the foreach, since removing it inside the loop would
            // change the collection while it is being enumerated.
            if (bulletToRemove != null)
            {
                _room.Bullets.Remove(bulletToRemove);
            }
        }
        /// <summary>
        /// Sets a target rather than adding health at once; Healing applies the gain one point at a
        /// time. Example: at 20 of 28, a boost of 10 gives a target of 28, not 30.
        /// </summary>
        private void HealHealth(int amount)
        {
            if (_health < _maxHealth)
            {
                _newHealth = Math.Min(_health + amount, _maxHealth);
                if (OnStartHealing != null) OnStartHealing(this, new EventArgs());
            }
        }
        /// <summary>
        /// Runs each frame while the level is in PlayerHealing. The first call steps at once
        /// because the gap timer is at or below zero, and each later point waits 4 frames, so going
        /// from 20 to 28 takes eight steps. Once the target is reached, OnFinishHealing is raised
        /// whenever the timer runs out, and on every call after that, until the level leaves
        /// PlayerHealing.
        /// </summary>
        private void Healing()
        {
            if (_level.CurrentState != Level.State.PlayerHealing) throw new InvalidOperationException("The level is not frozen due to the player's healing. If gradual healing was intended, use HealHealth(amount) instead.");
            if (--_healingGapTimer <= 0)
            {
                if (_health == _newHealth)
                {
                    if (OnFinishHealing != null) OnFinishHealing(this, new EventArgs());
                }
                else
                {
                    // One point per step, never above the target.
                    _health = Math.Min(++_health, _newHealth);
                    _healingSound.Play();
                    _healingGapTimer = Player.HealingGapDuration;
                }
            }
        }
        /// <summary>
        /// Health is clamped at 0, and a fatal hit goes straight to Die. Otherwise the hurt phase
        /// starts with a horizontal knockback of 2 pixels, signed opposite to the facing
        /// direction's integer value, and 4 pixels upward.
        /// </summary>
        protected override void GetHurt(int damage)
        {
            _health = Math.Max(0, _health - damage);
            if (_health == 0)
            {
                Die();
            }
            else
            {
                _hurtTimer = _hurtDuration;
                _speed.X = -2 * (int)_direction;
                _speed.Y = -4;
            }
        }
        /// <summary>
        /// The guard makes repeated fatal hits cause a single death; while Dying, Update skips
        /// movement until the level raises OnPlayerDeathUnfreeze.
        /// </summary>
        protected override void Die()
        {
            if (_currentState != State.Dying)
            {
                //the explosion and sound are created when the level is unfrozen rather than straight away
                _currentState = State.Dying;
                _health = 0;
                if (OnDeath != null)
                {
                    OnDeath(this, new EventArgs());
                }
                // The handler removes itself, so it runs once per death.
                _level.OnPlayerDeathUnfreeze += new PlayerDeathUnfreeze(_level_OnPlayerDeathUnfreeze);
                System.Diagnostics.Debug.WriteLine("deathunfreeze subscription");
            }
        }
        /// <summary>
        /// Debug keys: W, A, S and D set a speed of 10 in that direction, 1 explodes every enemy in
        /// the room, minus and plus change health by one for each frame held, H shakes the camera,
        /// and P spawns another player. It throws outside debug mode, and Update calls it only when
        /// Game1.DEBUG is set.
        /// </summary>
        private void DebugControls()
        {
            if (!Game1.DEBUG) throw new InvalidOperationException("The debug controls method was called when the game was not in debug mode.");
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.W)) _speed.Y = -10;
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.A)) _speed.X = -10;
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.S)) _speed.Y = 10;
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.D)) _speed.X = 10;
            if (InputHelper.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D1))
            {
                foreach (Entity e in _room.Entities)
                {
                    if (e is Enemy)
                    {
                        _room.Add(new ExplosionEffect(_room, e.Position));
                        _room.Remove(e);
                    }
                }
            }
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.Subtract))
            {
                GetHurt(1);
            }
            if (InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.Add))
            {
                _health = Math.Min(_health += 1, _maxHealth);
            }
            if (InputHelper.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.H))
            {
                _room.Camera.StartShaking();
            }
            if (InputHelper.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.P))
            {
                // Only the room's first player can spawn another, 32 pixels ahead in the facing
                // direction, so spawned copies cannot spawn more.
                if (_room.PlayerOne.Equals(this))
                    _room.Add(new Player(_level, _room, _position + new Vector2(32 * (int)_direction, 0)));
            }
        }
        /// <summary>
        /// Runs the frame in a fixed order: input, friction, gravity, camera edges, tile collision,
        /// contact with entities and bullets, then state, sounds and animation rewind. During a
        /// room scroll, or while Dying or Dead, only the animation advances; during PlayerHealing
        /// nothing runs but Healing.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (_level.CurrentState != Level.State.PlayerHealing)
            {
                if (_room.Camera.IsScrolling == false
                    && _currentState != State.Dying
                    && _currentState != State.Dead)
                {
                    // During boss introduction and the boss death states, input and contact checks
                    // are skipped while physics still runs.
                    if (_level.CurrentState != Level.State.BossIntroduction
                        && _level.CurrentState != Level.State.BossDeath
                        && _level.CurrentState != Level.State.BossDeathAftermath)
                        InduceInput();
                    InduceFriction();
                    _speed = EntityHelper.InduceGravity(_speed); //no friction and gravity while camera is scrolling
                    DetectCameraEdges();
                    ApplyMovement();
                    if (_level.CurrentState != Level.State.BossIntroduction
                        && _level.CurrentState != Level.State.BossDeath
                        && _level.CurrentState != Level.State.BossDeathAftermath)
                    {
                        CollideWithEntities();
                        CollideWithBullets();
                    }
                    UpdateCurrentState();
                    PlaySoundEffects();
                    UpdatePreviousState();
                }
                // The (state, shooting) key is always found because InitialiseAnimations fills all
                // 16 combinations.
                _animationSet[new Tuple<State, bool>(_currentState, IsShooting)].Update();
            }
            if (_level.CurrentState == Level.State.PlayerHealing) Healing();
            if (Game1.DEBUG) DebugControls();
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Blinks while invincible: for timer values 2, 3, 6, 7 and so on the sprite is hidden,
            // and at 0 it is always drawn.
            if ((_invincibiltyTimer / 2) % 2 == 0)
            {
                Rectangle frame = _animationSet[new Tuple<State, bool>(_currentState, IsShooting)].CurrentFrame.Item1;
                Vector2 offset = _animationSet[new Tuple<State, bool>(_currentState, IsShooting)].CurrentFrame.Item2;
                float directionOffset;
                SpriteEffects flip;
                // Facing left flips the frame horizontally and halves the frame's X offset, so an
                // offset of -10 becomes -5.
                if (_direction == Direction.Right)
                {
                    directionOffset = 1;
                    flip = SpriteEffects.None;
                }
                else
                {
                    directionOffset = 0.5f;
                    flip = SpriteEffects.FlipHorizontally;
                }
                spriteBatch.Draw(_texture, _position + new Vector2((offset.X * directionOffset), offset.Y), frame, Color.White, 0.0f, Vector2.Zero, 1.0f, flip, 0.15f);
            }
        }
        #endregion

        #region Dictated Logic
        void bullet_OnBulletRemove(object sender, EventArgs e)
        {
            // Frees one bullet slot for a new shot, then detaches from that bullet.
            _numberOfBullets--;
            BasicBullet bullet = sender as BasicBullet;
            bullet.OnBulletRemove -= new BulletRemove(bullet_OnBulletRemove);
        }
        void GameCamera_OnScrollFinish(object sender, ScrollEventArgs e)
        {
            // Moves the player into the room the camera scrolled to and resets the bullet count,
            // then unsubscribes so the handler runs once per scroll.
            _room = e.Room;
            _numberOfBullets = 0; //clear megaman's bullet inventory
            _room.Camera.OnScrollFinish -= new ScrollFinish(GameCamera_OnScrollFinish);
        }
        void _level_OnPlayerDeathUnfreeze(object sender, EventArgs e)
        {
            // Runs when the level unfreezes after death: explosion at the hitbox centre, death
            // sound, the Dead state and one life lost, then the handler unsubscribes itself.
            EntityHelper.MegaManExplosion(_room, new Vector2(Hitbox.Center.X, Hitbox.Center.Y));
            _deathSound.Play();
            _currentState = State.Dead;
            _lives--;
            _level.OnPlayerDeathUnfreeze -= new PlayerDeathUnfreeze(_level_OnPlayerDeathUnfreeze);
        }
        #endregion
    }
}
