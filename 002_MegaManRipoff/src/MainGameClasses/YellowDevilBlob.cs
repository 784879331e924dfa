/*
 * Models one 32-pixel cell of the Yellow Devil as a damaging bullet that can fly across the room
 * and reassemble. Each blob keeps a grid cell whose screen spot is derived from the devil's
 * forming position and facing, so cells mirror when the devil faces right. StartTravelling moves a
 * blob into Deforming; the deforming animation's end switches to Travelling, Travel snaps it onto
 * its cell and switches to Forming, and the forming animation's end returns it to Formed.
 * Initialise and LoadContent fill shared static values and must run before blobs are built or
 * drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace MegaManRipoff.MainGameClasses
{
    class YellowDevilBlob : Bullet
    {
        private const int GridSize = 32;

        #region Fields
        private static Texture2D _texture;

        /// <summary>
        /// Shifts each cell's source rectangle 12 pixels right within the shared texture; see
        /// InitialiseAnimations.
        /// </summary>
        private static readonly Point _gridOffset = new Point(12, 0);

        private YellowDevil _yellowDevil;
        private Point _gridPosition;

        private State _currentState;
        private State _previousState;
        private Entity.Direction _direction;

        private Dictionary<State, Animation> _animationSet;

        /// <summary>
        /// Set per difficulty by Initialise and read when each blob is constructed, so the value a
        /// blob gets is whatever was set before it was built.
        /// </summary>
        private static int _setDamage;
        /// <summary>
        /// Shared by all blobs; read each time StartTravelling sets a speed.
        /// </summary>
        private static float _maxSpeed;

        private static SoundEffect _travelSound;
        #endregion

        #region Properties
        public override Rectangle Hitbox
        {
            get
            {
                return new Rectangle((int)_position.X, (int)_position.Y, GridSize, GridSize);
            }
        }

        public State CurrentState
        {
            get
            {
                return _currentState;
            }
        }

        public Entity.Direction CurrentDirection
        {
            get
            {
                return _direction;
            }
        }

        public Point GridPosition
        {
            get
            {
                return _gridPosition;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Places the blob straight onto its cell and takes the devil's facing, so it starts Formed
        /// without travelling. The Vector2.Zero passed to the base is replaced by the computed
        /// position.
        /// </summary>
        public YellowDevilBlob(Room room, YellowDevil yellowDevil, Point gridPosition)
            : base(room, Vector2.Zero, yellowDevil, _setDamage, Vector2.Zero, false, false)
        {
            _yellowDevil = yellowDevil;

            _gridPosition = gridPosition;
            _position = Destination();

            _currentState = State.Formed;

            _direction = _yellowDevil.CurrentDirection;

            InitialiseAnimations();
        }
        /// <summary>
        /// Same as above, but the formed frame uses the given source rectangle and offset instead
        /// of one derived from the grid cell.
        /// </summary>
        public YellowDevilBlob(Room room, YellowDevil yellowDevil, Point gridPosition, Rectangle sourceRectangle, Vector2 offset)
            : base(room, Vector2.Zero, yellowDevil, _setDamage, Vector2.Zero, false, false)
        {
            _yellowDevil = yellowDevil;

            _gridPosition = gridPosition;
            _position = Destination();

            _currentState = State.Formed;

            _direction = _yellowDevil.CurrentDirection;

            InitialiseAnimations(sourceRectangle, offset);
        }
        #endregion

        public static void Initialise(GameDifficulty gameDifficulty)
        {
            // Normal and any unlisted value share damage 4 and speed 5.
            switch (gameDifficulty)
            {
                case GameDifficulty.Easy:
                    _setDamage = 3;
                    _maxSpeed = 4.0f;
                    break;
                case GameDifficulty.Normal:
                default:
                    _setDamage = 4;
                    _maxSpeed = 5.0f;
                    break;
                case GameDifficulty.Hard:
                    _setDamage = 5;
                    _maxSpeed = 6.0f;
                    break;
            }
        }

        protected override void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();

            // Cuts the cell from the texture: grid (2, 1) gives a 32-pixel square at (2*32+12,
            // 1*32+0) = (76, 32).
            Rectangle newRectangle = new Rectangle(_gridPosition.X * GridSize + _gridOffset.X, _gridPosition.Y * GridSize + _gridOffset.Y, GridSize, GridSize);
            Animation formed = new Animation(new Tuple<Rectangle, Vector2, int>(newRectangle, Vector2.Zero, 0), 0);
            _animationSet.Add(State.Formed, formed);

            InitialiseOtherAnimations(newRectangle, Vector2.Zero);
        }
        protected void InitialiseAnimations(Rectangle sourceRectangle, Vector2 offset)
        {
            _animationSet = new Dictionary<State, Animation>();

            Animation formed = new Animation(new Tuple<Rectangle, Vector2, int>(sourceRectangle, offset, 0), 0);
            _animationSet.Add(State.Formed, formed);

            InitialiseOtherAnimations(sourceRectangle, offset);
        }
        private void InitialiseOtherAnimations(Rectangle sourceRectangle, Vector2 offset)
        {
            // Four 40-by-36 frames cycling first, second, third, then second again; the (-4, -3)
            // offset shifts the larger sprite left and up over the 32-pixel cell.
            Animation travelling = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 128, 40, 36), new Vector2(-4, -3), 8), 0);
            travelling.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(40, 128, 40, 36), new Vector2(-4, -3), 8));
            travelling.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(80, 128, 40, 36), new Vector2(-4, -3), 8));
            travelling.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(40, 128, 40, 36), new Vector2(-4, -3), 8));
            _animationSet.Add(State.Travelling, travelling);

            // Forming and deforming show the same single frame; their end handlers are what move
            // the state on, so without those subscriptions a blob would stay in that state.
            Animation forming = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(44, 166, GridSize, GridSize), Vector2.Zero, 4), 0);
            _animationSet.Add(State.Forming, forming);
            forming.OnAnimationEnd += forming_OnAnimationEnd;

            Animation deforming = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(44, 166, GridSize, GridSize), Vector2.Zero, 4), 0);
            _animationSet.Add(State.Deforming, deforming);
            deforming.OnAnimationEnd += deforming_OnAnimationEnd;
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\YellowDevil");
            _travelSound = content.Load<SoundEffect>(@"Sounds\BlobTravel");
        }

        /// <summary>
        /// Works out the cell's screen spot from the devil's current forming position and facing:
        /// facing left, cells run rightwards from it, otherwise they are mirrored one cell further
        /// left. With forming position (100, 50) and grid (2, 1) this gives (164, 82) facing left
        /// and (4, 82) otherwise. Because it reads the devil on each call, the target follows any
        /// turn or move of the devil.
        /// </summary>
        Vector2 Destination()
        {
            if (_yellowDevil.CurrentDirection == Entity.Direction.Left)
            {
                return new Vector2(_yellowDevil.FormingPosition.X + (_gridPosition.X * GridSize), _yellowDevil.FormingPosition.Y + (_gridPosition.Y * GridSize));
            }
            else
            {
                return new Vector2(_yellowDevil.FormingPosition.X - ((_gridPosition.X + 1) * GridSize), _yellowDevil.FormingPosition.Y + (_gridPosition.Y * GridSize));
            }
        }
        public void StartTravelling(Entity.Direction newDirection)
        {
            // Only a travelling blob is refused; one still deforming or forming can be given a new
            // direction.
            if (_currentState == State.Travelling)
                throw new InvalidOperationException("Attempted to start travelling whilst already travelling.");

            _direction = newDirection;
            // Horizontal speed is the difficulty's maximum times the direction's integer value, so
            // that value fixes both sign and scale.
            _speed = new Vector2(_maxSpeed * (int)newDirection, 0);

            _currentState = State.Deforming;

            // The sound plays only when the blob's hitbox is in view of the room's camera.
            if (_room.Camera.IsInView(Hitbox))
                _travelSound.Play();
        }
        void Travel()
        {
            // Arrives when the next step would reach or pass the target: moving right from x 90 at
            // speed 5 towards 94 gives 95 >= 94, so the blob snaps to 94 instead of overshooting.
            if ((_direction == Entity.Direction.Right && _position.X + _speed.X >= Destination().X) || (_direction == Entity.Direction.Left && _position.X + _speed.X <= Destination().X))
            {
                _position = Destination();
                _speed = Vector2.Zero;

                // Takes the devil's facing on arrival, which decides whether Draw flips the formed
                // cell.
                _direction = _yellowDevil.CurrentDirection;

                _currentState = State.Forming;
            }
            else
            {
                _position += _speed;
            }
        }

        /// <summary>
        /// Restarts the new state's animation at frame 0 once per state change, then records the
        /// state so the next call sees no change.
        /// </summary>
        void UpdatePreviousState()
        {
            if (_currentState != _previousState)
            {
                _animationSet[_currentState].ToFrame(0);
            }
            _previousState = _currentState;
        }

        public override void Update(GameTime gameTime)
        {
            // Only travelling moves the blob; other states just advance their animation, whose end
            // events change the state.
            if (_currentState == State.Travelling)
                Travel();

            _animationSet[_currentState].Update();
        }

        /// <summary>
        /// Keeps the frame offset only when its X points away from the flip side (non-positive
        /// unflipped, non-negative flipped); otherwise X is zeroed, so (-4, 2) flipped becomes (0,
        /// 2).
        /// </summary>
        public Vector2 RecalculateOffset(Vector2 offset, SpriteEffects spriteEffects)
        {
            if ((spriteEffects == SpriteEffects.None && offset.X <= 0) || (spriteEffects == SpriteEffects.FlipHorizontally && offset.X >= 0))
                return offset;
            else
                return new Vector2(0, offset.Y);
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            SpriteEffects spriteEffects = SpriteEffects.None;
            Vector2 offset;

            // Only the formed cell is mirrored when facing right; other states draw unflipped with
            // their frame offset as is.
            if (_currentState == State.Formed)
            {
                if (_direction == Entity.Direction.Right)
                    spriteEffects = SpriteEffects.FlipHorizontally;
                offset = RecalculateOffset(_animationSet[_currentState].CurrentFrame.Item2, spriteEffects);
            }
            else
            {
                offset = _animationSet[_currentState].CurrentFrame.Item2;
            }

            Rectangle sourceRectangle = _animationSet[_currentState].CurrentFrame.Item1;

            spriteBatch.Draw(_texture, _position + offset, sourceRectangle, Color.White, 0, Vector2.Zero, 1, spriteEffects, 0);
        }

        private void deforming_OnAnimationEnd(object sender, EventArgs e)
        {
            _currentState = State.Travelling;
        }
        private void forming_OnAnimationEnd(object sender, EventArgs e)
        {
            _currentState = State.Formed;
        }

        public enum State
        {
            Deforming,
            Travelling,
            Forming,
            Formed
        }
    }
}
