/*
 * Runs a boss made of twenty blobs that cross the room one at a time and re-form on the far side,
 * after which an eye opens, fires aimed bullets and closes again. Update drives a state machine in
 * which Closed and Open count down a timer and Travelling launches blobs in a fixed row order,
 * then waits for them to re-form. Shooting fires and then closes, and the end events of the
 * Opening and Closing animations move the state on. The static Initialise must run before
 * construction, because the constructor copies the _maxHealth it sets. Only the eye can be hit,
 * and on death the blobs explode one by one before the boss removes itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MegaManRipoff.UI;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// The boss's own position and hitbox belong to the eye, while each blob is a separate room
    /// entity also kept in _blobs.
    /// </summary>
    class YellowDevil : Enemy, IBoss
    {
        private enum State
        {
            Closed,
            Travelling,
            Opening,
            Open,
            Shooting,
            Closing,
            Dying
        }

        /// <summary>
        /// With 20 blobs this gives 120 ticks of explosions before the final 42-tick pause.
        /// </summary>
        private const int BlobExplodeDuration = 6;

        static Texture2D _texture;
        State _currentState;
        /// <summary>
        /// The default is Closed, the same as the constructor's starting state, so no animation
        /// reset happens on the first tick.
        /// </summary>
        State _previousState;
        Dictionary<State, Animation> _animationSet;
        Vector2 _formingPosition;
        List<YellowDevilBlob> _blobs;
        int _blobMovementOrderIndex;
        static int _maxHealth;
        /// <summary>
        /// This one timer serves every timed state and is not reset on most changes of state, so
        /// each state counts down whatever the previous state left behind.
        /// </summary>
        int _timer;
        static int _blobMovementDuration;
        static Rectangle _eyePlacementArea;
        static int _eyePlacementAreaThreshold;
        static int _waitAfterOpenDuration;
        static int _shootDuration;
        int _numberOfShots;
        static int _numberOfShotsMax;
        static float _bulletSpeed;
        static SoundEffect _death;
        Random _random;

        /// <summary>
        /// Each entry is a grid row to launch from. Rows 0 to 3 appear 4, 6, 6 and 4 times,
        /// matching the blobs Form creates in each row, so all twenty launches have a blob to pick.
        /// </summary>
        static readonly int[] _blobMovementOrder = new int[] { 3, 0, 1, 3, 2, 1, 1, 2, 0, 3, 2, 2, 1, 3, 1, 0, 2, 1, 2, 0 };

        public event BossDestroy OnBossDestroy;



        #region Properties

        /// <summary>
        /// The eye is hittable only while fully open or shooting; in every other state an empty
        /// rectangle is returned.
        /// </summary>
        public override Rectangle Hitbox
        {
            get
            {
                if (_currentState == State.Open || _currentState == State.Shooting)
                    return new Rectangle((int)_position.X, (int)_position.Y, 31, 15);
                else
                    return new Rectangle();
            }
        }

        public Vector2 FormingPosition
        {
            get { return _formingPosition; }
        }

        public override int Health
        {
            get { return _health; }
            set { _health = value; }
        }

        public override int MaxHealth
        {
            get { return _maxHealth; }
        }
        #endregion Properties



        #region Constructor
        /// <summary>
        /// _timer starts at 0, so the first Update in Closed starts travelling at once; because the
        /// direction starts at Right, the first crossing goes Left.
        /// </summary>
        public YellowDevil(Room room, Vector2 position)
            : base(room, position)
        {
            _direction = Direction.Right;
            _formingPosition = position;
            _health = _maxHealth;
            _currentState = State.Closed;
            _blobs = new List<YellowDevilBlob>();
            _random = new Random();
            Form();

            new BossIntroduction(_room, this);
        }

        /// <summary>
        /// Sets the difficulty values shared by all instances, and the blob class is configured
        /// from here too.
        /// </summary>
        public static void Initialise(GameDifficulty gameDifficulty)
        {
            switch (gameDifficulty)
            {
                case GameDifficulty.Easy:
                    _blobMovementDuration = 45;
                    // With an empty area and a threshold of 0, the eye only shifts at zero health
                    // or below, and then by Next(0, 0), which returns 0.
                    _eyePlacementArea = new Rectangle();
                    _eyePlacementAreaThreshold = 0;
                    _waitAfterOpenDuration = 45;
                    _shootDuration = 75;
                    _numberOfShotsMax = 1;
                    _bulletSpeed = 3;
                    break;
                case GameDifficulty.Normal:
                // Any value that is not listed also uses the Normal timings.
                default:
                    _blobMovementDuration = 35;
                    _eyePlacementArea = new Rectangle(-8, 0, 16, 40);
                    _eyePlacementAreaThreshold = 8;
                    _waitAfterOpenDuration = 30;
                    _shootDuration = 35;
                    _numberOfShotsMax = 3;
                    _bulletSpeed = 5;
                    break;
                case GameDifficulty.Hard:
                    _blobMovementDuration = 30;
                    _eyePlacementArea = new Rectangle(-8, 0, 16, 40);
                    _eyePlacementAreaThreshold = 12;
                    _waitAfterOpenDuration = 20;
                    _shootDuration = 25;
                    _numberOfShotsMax = 3;
                    _bulletSpeed = 8;
                    break;
            }

            _maxHealth = 28;

            YellowDevilBlob.Initialise(gameDifficulty);
        }
        #endregion Constructor



        #region Animations
        protected override void InitialiseAnimations()
        {
            int speed = 4;

            _animationSet = new Dictionary<State, Animation>();

            // Closed and Travelling share this empty frame, so no eye is drawn while blobs are
            // moving.
            Animation nullAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(), Vector2.Zero, 0));

            _animationSet.Add(State.Closed, nullAnimation);
            _animationSet.Add(State.Travelling, nullAnimation);

            Animation opening = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(124, 0, 31, 16), Vector2.Zero, speed));
            opening.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(93, 0, 31, 16), Vector2.Zero, speed));
            opening.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(62, 0, 31, 16), Vector2.Zero, speed));
            opening.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(31, 0, 31, 16), Vector2.Zero, speed));
            // The end events attached to these animations are what move the state to Open and to
            // Closed.
            opening.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 31, 16), Vector2.Zero, 0));
            _animationSet.Add(State.Opening, opening);
            opening.OnAnimationEnd += opening_OnAnimationEnd;

            // Open, Shooting and Dying share one instance, so the eye stays fully open in all
            // three.
            Animation open = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 31, 16), Vector2.Zero, 0));
            _animationSet.Add(State.Open, open);
            _animationSet.Add(State.Shooting, open);
            _animationSet.Add(State.Dying, open);

            Animation closing = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 31, 16), Vector2.Zero, speed));
            closing.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(31, 0, 31, 16), Vector2.Zero, speed));
            closing.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(62, 0, 31, 16), Vector2.Zero, speed));
            closing.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(93, 0, 31, 16), Vector2.Zero, speed));
            closing.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(124, 0, 31, 16), Vector2.Zero, 0));
            _animationSet.Add(State.Closing, closing);
            closing.OnAnimationEnd += closing_OnAnimationEnd;
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\YellowDevilEye");
            _death = content.Load<SoundEffect>(@"Sounds\PlayerDeath");

            YellowDevilBlob.LoadContent(content);
        }
        #endregion Animations



        #region Methods
        /// <summary>
        /// Any value other than Left or Right maps to None.
        /// </summary>
        Direction OppositeDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Left;
                default:
                    return Direction.None;
            }
        }

        /// <summary>
        /// The list drives launch order, the travel check and the death sequence, and the room gets
        /// the same instance.
        /// </summary>
        void AddBlob(YellowDevilBlob blob)
        {
            _blobs.Add(blob);
            _room.Add(blob);
        }

        /// <summary>
        /// Among formed blobs in the given row that face the given direction, this picks the one
        /// with the largest grid X; on a tie the later blob in the list wins, and it returns null
        /// when none match.
        /// </summary>
        YellowDevilBlob FindFormedBlob(Direction direction, int verticalIndex)
        {
            YellowDevilBlob matchingBlobFurthestAway = null;
            foreach (YellowDevilBlob blob in _blobs)
            {
                if (blob.CurrentDirection == direction
                    && blob.CurrentState == YellowDevilBlob.State.Formed
                    && blob.GridPosition.Y == verticalIndex)
                {
                    if (matchingBlobFurthestAway == null || blob.GridPosition.X >= matchingBlobFurthestAway.GridPosition.X)
                    {
                        matchingBlobFurthestAway = blob;
                    }
                }
            }

            return matchingBlobFurthestAway;
        }

        /// <summary>
        /// Builds 20 blobs in four rows: rows 0 and 3 cover X 1 to 4, and rows 1 and 2 cover X 0 to
        /// 5.
        /// </summary>
        void Form()
        {
            AddBlob(new YellowDevilBlob(_room, this, new Point(1, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(2, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(3, 0)));
            // The four edge blobs pass their own source rectangle and draw offset.
            AddBlob(new YellowDevilBlob(_room, this, new Point(4, 0), new Rectangle(140, 0, 35, 32), new Vector2(-2, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(0, 1)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(1, 1)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(2, 1)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(3, 1)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(4, 1)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(5, 1), new Rectangle(172, 32, 33, 32), new Vector2(-1, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(0, 2), new Rectangle(0, 64, 44, 36), new Vector2(-12, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(1, 2)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(2, 2)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(3, 2)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(4, 2)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(5, 2), new Rectangle(172, 64, 35, 38), new Vector2(-3, 0)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(1, 3)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(2, 3)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(3, 3)));
            AddBlob(new YellowDevilBlob(_room, this, new Point(4, 3)));
        }

        /// <summary>
        /// The new forming spot is 192 pixels in from the wall the boss is heading toward; for
        /// example, with Area.Right at 512, going Left gives an X of 320.
        /// </summary>
        void StartTravelling()
        {
            _direction = OppositeDirection(_direction);
            if (_direction == Direction.Left)
                _formingPosition.X = _room.Area.Right - 192;
            else
                _formingPosition.X = _room.Area.Left + 192;
            // Restarting at 0 lets the full launch order be used again on every crossing.
            _blobMovementOrderIndex = 0;
            _currentState = State.Travelling;
        }

        void MoveBlob()
        {
            var index = _blobMovementOrder[_blobMovementOrderIndex];
            System.Diagnostics.Debug.WriteLine("array index " + _blobMovementOrderIndex + "; moving at " + index);
            // The search uses the side opposite the new direction, which is the side the blobs are
            // leaving.
            YellowDevilBlob blobToMove = FindFormedBlob(OppositeDirection(_direction), index);
            if (blobToMove != null)
            {
                blobToMove.StartTravelling(OppositeDirection(_direction));
            }
            else
            {
                // The exception propagates out of Update if a row has no formed blob left on the
                // old side.
                throw new InvalidOperationException("No blob that is able travel was found; vertical index searched was " + index + ".");
            }
        }

        /// <summary>
        /// An empty blob list also returns true.
        /// </summary>
        bool FullyTravelled()
        {
            foreach (YellowDevilBlob blob in _blobs)
            {
                if (blob.CurrentState != YellowDevilBlob.State.Formed || blob.CurrentDirection != _direction) // Since '_direction' will be set to the opposite of start before this, if any blob's direction is different, then this means they have not formed yet, and the boss should return false. And since blobs can only travel when the direction is the opposite of the boss', the direction of all forming blobs will be that of the boss
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each launch waits for _timer to run out. The first launch after StartTravelling waits
        /// the _waitAfterOpenDuration that WaitAfterEyeOpens set, and later launches wait
        /// _blobMovementDuration.
        /// </summary>
        void Travel()
        {
            if (_blobMovementOrderIndex < _blobMovementOrder.Length)
            {
                if (--_timer <= 0)
                {
                    MoveBlob();
                    _timer = _blobMovementDuration;
                    _blobMovementOrderIndex++;
                }
            }
            else
            {
                // After the last launch, _timer still holds _blobMovementDuration because this
                // branch does not decrement it, so Open later counts down from that value.
                if (FullyTravelled())
                {
                    _currentState = State.Opening;
                    PlaceEye();
                }
            }
        }

        void PlaceEye()
        {
            Vector2 placement;
            // These offsets depend on the direction and put the eye inside the re-formed body at
            // the forming position.
            if (_direction == Direction.Left)
                placement = _formingPosition + new Vector2(69, 19);
            else
                placement = _formingPosition + new Vector2(-101, 19);

            // These shouldn't be separated, because otherwise part of the eye will always be outside the eye placement area.
            if (_health <= _eyePlacementAreaThreshold)
            {
                // For example, on Normal with health at 8 or below, X shifts by -8 to 7 and Y by 0
                // to 39.
                placement.X += _random.Next(_eyePlacementArea.Left, _eyePlacementArea.Right);
                placement.Y += _random.Next(_eyePlacementArea.Top, _eyePlacementArea.Bottom);
            }

            _position = placement;
        }

        /// <summary>
        /// Serves both resting states. When the timer runs out, Open moves to Shooting and Closed
        /// starts a new crossing, and either way the next wait is _waitAfterOpenDuration.
        /// </summary>
        void WaitAfterEyeOpens()
        {
            if (--_timer <= 0)
            {
                if (_currentState == State.Open)
                    _currentState = State.Shooting;
                if (_currentState == State.Closed)
                    StartTravelling();
                _timer = _waitAfterOpenDuration;
            }
        }

        /// <summary>
        /// A shot fires each time the timer runs out until the count passes the maximum. With a
        /// maximum of 3, three bullets fire _shootDuration apart, and the fourth expiry starts
        /// Closing.
        /// </summary>
        void ShootingPhase()
        {
            if (--_timer <= 0)
            {
                _numberOfShots++;
                if (_numberOfShots > _numberOfShotsMax)
                {
                    // _timer is left at zero or below here, so once Closing ends the Closed state
                    // starts travelling on its next Update.
                    _numberOfShots = 0;
                    _currentState = State.Closing;
                }
                else
                {
                    // The bullet starts at the eye's centre and is aimed from the hitbox centre at
                    // the player's hitbox centre, at the difficulty's bullet speed.
                    _room.Add(new BasicBullet(_room, _position + new Vector2(16, 8), this, 3, EntityHelper.RadialToVector(_bulletSpeed, EntityHelper.Direction(Hitbox.Center, _room.PlayerOne.Hitbox.Center)), false));
                    ShootSound.Play();
                    _timer = _shootDuration;
                }
            }
        }

        /// <summary>
        /// The event passes 330 as the waiting time.
        /// </summary>
        protected override void Die()
        {
            _currentState = State.Dying;
            // The very large timer keeps the boss from taking further hits while the death
            // sequence plays.
            _invincibiltyTimer = 100000;
            if (OnBossDestroy != null)
                OnBossDestroy(this, new BossDestroyEventArgs(330));
        }

        /// <summary>
        /// The first blob explodes when the leftover _timer runs out; after that, blobs are removed
        /// from the front every 6 ticks, and 42 ticks after the last one the eye explodes and the
        /// boss leaves the room.
        /// </summary>
        void Dying()
        {
            if (--_timer <= 0)
            {
                if (_blobs.Count != 0)
                {
                    _room.Remove(_blobs[0]);
                    // The position is read from the blob's hitbox after it has left the room but
                    // before it is dropped from the list.
                    _room.Add(new ExplosionEffect(_room, new Vector2(_blobs[0].Hitbox.Center.X, _blobs[0].Hitbox.Center.Y)));
                    _blobs.RemoveAt(0);
                    if (_blobs.Count != 0)
                        _timer = BlobExplodeDuration;
                    else
                        _timer = 42;
                }
                else
                {
                    EntityHelper.MegaManExplosion(_room, _position + new Vector2(16, 8));
                    _room.Remove(this);
                    _death.Play();
                }
            }
        }

        /// <summary>
        /// When the state has changed, the new state's animation restarts from frame 0, so Opening
        /// and Closing play from the start each time they are entered again.
        /// </summary>
        void UpdatePreviousState()
        {
            if (_currentState != _previousState)
            {
                _animationSet[_currentState].ToFrame(0);
            }
            _previousState = _currentState;
        }

        /// <summary>
        /// Key 2 forces one blob launch, which throws if no blob fits, and key 3 drops health to 1.
        /// </summary>
        void DebugControls()
        {
            if (!Game1.DEBUG) throw new InvalidOperationException("The debug controls method was called when the game was not in debug mode.");

            if (InputHelper.IsKeyPressed(Keys.D2))
            {
                MoveBlob();
            }
            if (InputHelper.IsKeyPressed(Keys.D3))
            {
                _health = 1;
            }
        }
        #endregion Methods



        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            switch (_currentState)
            {
                case State.Closed:
                    WaitAfterEyeOpens();
                    break;
                case State.Travelling:
                    Travel();
                    break;
                case State.Open:
                    WaitAfterEyeOpens();
                    break;
                case State.Shooting:
                    ShootingPhase();
                    break;
                case State.Dying:
                    Dying();
                    break;
            }
            // An animation's end event fires inside this call and can change _currentState, which
            // is why UpdatePreviousState runs afterwards.
            _animationSet[_currentState].Update();

            if (Game1.DEBUG) DebugControls();

            UpdatePreviousState();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The eye blinks while the invincibility timer is running: values 0 and 1 draw, 2 and
            // 3 skip, 4 and 5 draw, and so on.
            if (_invincibiltyTimer / 2 % 2 == 0)
            {
                SpriteEffects flip;
                if (_direction == Direction.Left)
                    flip = SpriteEffects.None;
                else
                    flip = SpriteEffects.FlipHorizontally;

                Rectangle sourceRectangle = _animationSet[_currentState].CurrentFrame.Item1;
                Vector2 drawOffset = _animationSet[_currentState].CurrentFrame.Item2;

                spriteBatch.Draw(_texture, _position + drawOffset, sourceRectangle, Color.White, 0, Vector2.Zero, 1, flip, 0);
            }
        }
        #endregion Update and Draw



        #region Animation Frames
        /// <summary>
        /// The final opening frame leads into the Open wait.
        /// </summary>
        void opening_OnAnimationEnd(object sender, EventArgs e)
        {
            _currentState = State.Open;
        }

        /// <summary>
        /// The next Closed tick counts down _timer before the next crossing starts.
        /// </summary>
        void closing_OnAnimationEnd(object sender, EventArgs e)
        {
            _currentState = State.Closed;
        }
        #endregion Animation Frames
    }
}
