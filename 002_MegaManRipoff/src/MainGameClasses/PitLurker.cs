/*
 * An enemy that hides at a fixed spot, leaps up when the player passes above it, then sways
 * sideways while falling back to where it started. Update first moves it by its current speed,
 * then runs the handler for its state, which may change the state and speed for the next frame.
 * UpdatePreviousState then rewinds the new state's animation whenever the state changed. Detection
 * width, health, damage and texture are static and shared by every instance, so Initialise and
 * LoadContent must run before any PitLurker is built or drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using MegaManRipoff.UI;
using Frame = System.Tuple<Microsoft.Xna.Framework.Rectangle, Microsoft.Xna.Framework.Vector2, int>;

namespace MegaManRipoff.MainGameClasses
{
    class PitLurker : Enemy
    {
        /// <summary>
        /// Waiting: hidden at the start point; Rising: climbing after launch; Falling: drifting
        /// back down.
        /// </summary>
        private enum State { Waiting, Rising, Falling };

        private static Texture2D _texture;

        /// <summary>
        /// The constructor copies this into _health, so if Initialise has not run yet a new enemy
        /// starts with 0.
        /// </summary>
        private static int _maxHealth;
        private static int _damage;

        private State _currentState;
        /// <summary>
        /// Compared with _currentState after each update to detect a change. Its default is
        /// Waiting, the same as the starting state, so no reset happens on the first frame.
        /// </summary>
        private State _previousState;

        private System.Collections.Generic.Dictionary<State, Animation> _animationSet;

        /// <summary>
        /// The point the enemy returns to and stops at after each leap.
        /// </summary>
        private Vector2 _originalPosition;

        /// <summary>
        /// Half the width of the detection column above the enemy.
        /// </summary>
        private static int _detectionThreshold;

        /// <summary>
        /// Phase angle of the sideways sway, reset to zero at the start of each fall.
        /// </summary>
        private float _theta;

        private const float JumpDivisor        = 12.5f;
        private const float OscillationAmplitude = 3.5f;
        /// <summary>
        /// Number of updates in one full sway cycle, since _theta grows by TwoPi divided by this
        /// value each frame.
        /// </summary>
        private const float OscillationFrequency = 40f;
        /// <summary>
        /// Cap on downward speed while falling.
        /// </summary>
        private const float MaxFallSpeed       = 3f;

        /// <summary>
        /// Creates a PitLurker entity.
        /// </summary>
        /// <param name="room">The room in which the PitLurker is placed.</param>
        /// <param name="position">The PitLurker's starting position.</param>
        public PitLurker(Room room, Vector2 position)
            : base(room, position)
        {
            _originalPosition = position;

            _currentState = State.Waiting;

            _health = _maxHealth;
        }

        /// <summary>
        /// Initialises PitLurker enemies based on the GameDifficulty.
        /// </summary>
        /// <param name="gameDifficulty"></param>
        public static void Initialise(GameDifficulty gameDifficulty)
        {
            // Easy gives the widest trigger column and Hard the narrowest; any value not listed
            // uses the Normal width.
            switch (gameDifficulty)
            {
                case GameDifficulty.Easy:
                    {
                        _detectionThreshold = 32;
                        break;
                    }
                case GameDifficulty.Normal:
                default:
                    {
                        _detectionThreshold = 22;
                        break;
                    }
                case GameDifficulty.Hard:
                    {
                        _detectionThreshold = 15;
                        break;
                    }
            }

            _maxHealth = 1;
            _damage    = 2;
        }

        /// <summary>
        /// Initialises the animations.
        /// </summary>
        protected override void InitialiseAnimations()
        {
            _animationSet = new System.Collections.Generic.Dictionary<State, Animation>();

            Animation animation;

            // The waiting animation has an empty source rectangle, so there is nothing to draw
            // while the enemy hides.
            animation = new Animation(new Frame(Rectangle.Empty, Vector2.Zero, 0), 0);
            _animationSet.Add(State.Waiting, animation);

            int animationFramerate;

            // Rising shows one still frame, the first cell of the sheet.
            animation = new Animation(new Frame(new Rectangle(0, 0, 23, 32), new Vector2(-11, 0), 0), 0);
            _animationSet.Add(State.Rising, animation);

            // Falling steps through eight 23-by-32 cells placed 24 pixels apart. The -11 offset
            // centres each 23-pixel frame on the X position, which matches the hitbox.
            animationFramerate = 8;
            animation = new Animation(new Frame(new Rectangle(  0, 0, 23, 32), new Vector2(-11, 0), animationFramerate), 0);
            animation.AddFrame(      new Frame(new Rectangle( 24, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle( 48, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle( 72, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle( 96, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle(120, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle(144, 0, 23, 32), new Vector2(-11, 0), animationFramerate));
            animation.AddFrame(      new Frame(new Rectangle(168, 0, 23, 32), new Vector2(-11, 0), animationFramerate));

            _animationSet.Add(State.Falling, animation);
        }

        /// <summary>
        /// Loads the content specific to the PitLurker.
        /// </summary>
        /// <param name="content"></param>
        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\PitLurker");
        }

        /// <summary>
        /// Operates for the Waiting state.
        /// </summary>
        private void Waiting()
        {
            // A column 2 times the threshold wide, reaching one room height above the enemy. For
            // example, at (100,200) with threshold 22 and a room 240 high, the area is
            // (78,-40,44,240), covering x 78 to 122 and y -40 to 200.
            Rectangle searchArea = new Rectangle((int)_position.X - _detectionThreshold,
                                                 (int)_position.Y - _room.Area.Height,
                                                 _detectionThreshold * 2,
                                                 _room.Area.Height);

            // A room may have no player, and then the check is skipped.
            if (_room.PlayerOne != null)
            {
                if (_room.PlayerOne.Hitbox.Intersects(searchArea))
                {
                    _currentState = State.Rising;

                    // A player on the ground is targeted 72 pixels above their position; a jumping
                    // or falling player is led by four frames of their vertical speed.
                    // EntityHelper.JumpVelocity turns that target into the launch speed.
                    if (_room.PlayerOne.CurrentState != Player.State.Jumping && _room.PlayerOne.CurrentState != Player.State.Falling)
                    {
                        _speed.Y = EntityHelper.JumpVelocity(_position, new Vector2(0, _room.PlayerOne.Position.Y - 72));
                    }
                    else
                    {
                        _speed.Y = EntityHelper.JumpVelocity(_position, new Vector2(0, _room.PlayerOne.Position.Y + (_room.PlayerOne.Speed.Y * 4)));
                    }
                }
            }            
        }

        /// <summary>
        /// Operates for the Rising state.
        /// </summary>
        private void Rising()
        {
            // Gravity slows the climb each frame. Once the vertical speed turns positive the peak
            // is passed, and the fall begins with a fresh sway phase.
            _speed = EntityHelper.InduceGravity(_speed);
            if (_speed.Y > 0) { _theta = 0; _currentState = State.Falling; }
        }

        /// <summary>
        /// Operates for the Falling state.
        /// </summary>
        private void Falling()
        {
            // Reaching or passing the start height snaps the enemy back to that exact point, stops
            // it and returns it to Waiting, ready to trigger again.
            if (_position.Y >= _originalPosition.Y)
            {
                _currentState = State.Waiting;
                _speed = Vector2.Zero;
                _position = _originalPosition;
            }
            else
            {
                // X shifts by 3.5 times cos(theta) each frame. On the first falling frame theta is
                // 2π/40 ≈ 0.157, so X moves about 3.46 pixels; after 10 frames theta reaches π/2
                // and the shift starts turning negative.
                _theta += MathHelper.TwoPi / OscillationFrequency;
                _position.X += OscillationAmplitude * (float)System.Math.Cos(_theta);

                _speed = EntityHelper.InduceGravity(_speed);
                // Caps the downward speed at MaxFallSpeed after gravity has been added.
                _speed.Y = System.Math.Min(_speed.Y, MaxFallSpeed);
            }
        }

        /// <summary>
        /// Checks whether the state has changed between successive update cycles. If it has, the related animation is
        /// reset to the start.
        /// </summary>
        private void UpdatePreviousState()
        {
            if (_currentState != _previousState)
            {
                // Rewinds the new state's animation so each state starts from its first frame.
                _animationSet[_currentState].ToFrame(0);
            }

            _previousState = _currentState;
        }

        /// <summary>
        /// Updates the PitLurker.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Movement uses the speed set in the previous update, so a state change made below
            // first moves the enemy on the next frame.
            _position += _speed;

            switch (_currentState)
            {
                case State.Waiting:
                    Waiting();
                    break;
                case State.Rising:
                    Rising();
                    break;
                case State.Falling:
                    Falling();
                    break;
            }

            UpdatePreviousState();
            // Only the animation of the current state advances.
            _animationSet[_currentState].Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the PitLurker.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Blinks while invincible: the sprite is drawn when the timer divided by two is even,
            // for example at values 0, 1, 4 and 5, and hidden at 2, 3, 6 and 7.
            if (_invincibiltyTimer / 2 % 2 == 0)
            {
                Rectangle  currentFrame = _animationSet[_currentState].CurrentFrame.Item1;
                Vector2 currentFrameOffset = _animationSet[_currentState].CurrentFrame.Item2;

                spriteBatch.Draw(_texture, _position + currentFrameOffset, currentFrame, Color.White);
            }
        }

        /// <summary>
        /// Gets the PitLurkers hitbox.
        /// </summary>
        public override Rectangle Hitbox
        {
            get
            {
                // Same 23-by-32 box as the frames, centred on X and extending down from Y; it
                // exists in every state, including while waiting.
                return new Rectangle((int)_position.X - 11,
                                     (int)_position.Y,
                                     23,
                                     32);
            }
        }

        /// <summary>
        /// Gets the amount of damage the PitLurker deals on contact with the player.
        /// </summary>
        public override int Damage
        {
            get
            {
                return _damage;
            }
        }
    }
}
