/*
 * The keyboard-driven hero. Each Update runs a fixed pipeline: input changes speed, friction and
 * gravity adjust it, and ApplyMovement moves the hitbox pixel by pixel against the tiles and sets
 * _floor. UpdateState then picks an animation state, and that state's animation advances one tick.
 * _floor and _hasJumped carry over between frames and decide whether a jump may start. Animations
 * live in a static table, so their progress is shared by all Player objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ContraRipoff
{
    class Player : Entity
    {
        protected enum Direction
        { 
            Left,
            Right
        }

        enum State
        { 
            Standing,
            Running,
            Jumping,
            Falling
        }

        State _currentState;

        static Texture2D _texture;
        static Dictionary<State, Animation> _animationSet;
        Direction _currentDirection;

        Vector2 _maxSpeed;
        float _accel;
        float _frictionGround;
        float _frictionAir;
        float _gravity;

        bool _floor;
        bool _hasJumped;

        Keys _upKey;
        Keys _downKey;
        Keys _leftKey;
        Keys _rightKey;
        Keys _jumpKey;

        int _health;
        readonly int _maxHealth = 28;

        /// <summary>
        /// An 11 by 23 box inset (5, 6) from the sprite position: at (100, 100) it spans x 105 to
        /// 116 and y 106 to 129. ApplyMovement tests collisions against it.
        /// </summary>
        public new Rectangle Hitbox
        {
            get { return new Rectangle((int)_position.X + 5, (int)_position.Y + 6, 11, 23); }
        }

        public int Health
        {
            get { return _health; }
            set { _health = Math.Min(value, _maxHealth); }
        }

        public int MaxHealth
        {
            get { return _maxHealth; }
        }

        public Player(Level level, Vector2 position) : base(level, position)
        {
            _maxHealth = 28;
        }

        


        /// <summary>
        /// Replaces Entity.Initialise without calling it, so the player is never put in EntityList;
        /// Level keeps and draws it separately.
        /// </summary>
        protected override void Initialise()
        {
            // Y is the fall cap. On the ground, holding one arrow from rest gives speeds of 0.9,
            // 1.8, 2.7 and so on after acceleration and friction. Speed settles at 5.3 once the
            // cap of 6 applies, so the player walks 5 pixels per frame.
            _maxSpeed = new Vector2(6.0f, 12.0f);
            _accel = 1.6f;
            _frictionGround = 0.7f;
            _frictionAir = 0.1f;
            _gravity = 0.58f;

            _floor = false;
            _hasJumped = false;

            _currentState = State.Standing;
            _currentDirection = Direction.Right;

            _leftKey = Keys.Left;
            _rightKey = Keys.Right;
            _upKey = Keys.Up;
            _downKey = Keys.Down;
            _jumpKey = Keys.Space;
        }


        public static void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();

            //standing
            Animation standingAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 21, 29), Vector2.Zero, 0), LoopType.Once);
            _animationSet.Add(State.Standing, standingAnimation);

            //running
            Animation runningAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(22, 0, 17, 29), new Vector2(2, 0), 5), LoopType.RepeatFromStart);
            // At 5 updates per frame, the six running frames repeat every 30 Update calls.
            runningAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(39, 1, 19, 28), new Vector2(0, 1), 5));
            runningAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(58, 3, 25, 26), new Vector2(-2, 2), 5));
            runningAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(83, 0, 17, 29), new Vector2(2, 0), 5));
            runningAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(100, 1, 18, 28), new Vector2(1, 1), 5));
            runningAnimation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(118, 3, 22, 26), new Vector2(-2, 2), 5));
            _animationSet.Add(State.Running, runningAnimation);

            //jumping
            Animation jumpingAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(140, 0, 26, 35), Vector2.Zero, 0), LoopType.Once);
            // Jumping and Falling share one source rectangle with duration 0, so each holds its
            // single frame.
            _animationSet.Add(State.Jumping, jumpingAnimation);

            //falling
            Animation fallingAnimation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(140, 0, 26, 35), Vector2.Zero, 0), LoopType.Once);
            _animationSet.Add(State.Falling, fallingAnimation);
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images/MegaMan");
        }

        private void InduceInput()
        {
            //horizontal movement
            if(Keyboard.GetState().IsKeyDown(_leftKey) && !Keyboard.GetState().IsKeyDown(_rightKey))
            {
                // Only a single held arrow accelerates, by 1.6 per frame up to 6 in either
                // direction; with both held, only friction acts.
                _speed.X = Math.Max(_speed.X - _accel, -_maxSpeed.X);
            }
            else if (Keyboard.GetState().IsKeyDown(_rightKey) && !Keyboard.GetState().IsKeyDown(_leftKey))
            {
                _speed.X = Math.Min(_speed.X + _accel, _maxSpeed.X);
            }

            //vertical movement
            if (Keyboard.GetState().IsKeyDown(_jumpKey))
            {
                // _hasJumped clears only once the jump key is up, so holding the key through a
                // landing does not start another jump.
                if (_floor && !_hasJumped)
                { 
                    //jump
                    _hasJumped = true;
                    _speed.Y = -12;
                      
                }
            }
            if (Keyboard.GetState().IsKeyUp(_jumpKey))
            {
                // Releasing the key while rising cuts upward speed by 4 each frame, which shortens
                // the jump: -12 becomes -8, and gravity then takes it to -7.42 in the same frame.
                if (_speed.Y < 0)
                {
                    //reduce speed
                    _speed.Y = Math.Min(_speed.Y + 4.0f, 0.0f);
                }
                _hasJumped = false;
            }
        }

        private void InduceFriction()
        {
            if(_floor)
            {
                // Shrinks the magnitude toward zero without crossing it: 0.5 on the ground becomes
                // 0, and -3 becomes -2.3.
                _speed.X = Math.Sign(_speed.X) * Math.Max(Math.Abs(_speed.X) - _frictionGround, 0);
            }
            else
            {
                _speed.X = Math.Sign(_speed.X) * Math.Max(Math.Abs(_speed.X) - _frictionAir, 0);
            }
        }

        private void InduceGravity()
        {
            // Adds 0.58 per frame up to 12, so a fall moves at most 12 pixels per frame.
            _speed.Y = Math.Min(_speed.Y + _gravity, _maxSpeed.Y);
        }

        private void ApplyMovement()
        {
            //distributing remained move 1 pixel per single check
            //if cannot move at all, set the speed 0 and cut the loop
            Vector2 movement = Vector2.Zero;
            float remainer = 1;
            bool cutFlag = false;
            // floor(|speed|) pixels are stepped, so below 1 the hero does not move.
            while (remainer <= Math.Floor(Math.Abs(_speed.X)) && !cutFlag)
            {
                // Hitbox still reflects the starting position, because _position changes only at
                // the end, so remainer is the offset being tested. Example: moving right with
                // Right at 116 toward a tile whose Left is 120, steps 1 to 4 pass and step 5
                // reaches 121. The player moves 4 pixels and ends flush with the tile.
                foreach (Tile tile in _level.TileList)
                { 
                    if( (Hitbox.Top < tile.Hitbox.Bottom && Hitbox.Bottom > tile.Hitbox.Top) &&
                        ((_speed.X > 0 && Hitbox.Right + remainer > tile.Hitbox.Left && Hitbox.Left + remainer < tile.Hitbox.Left) ||
                        (_speed.X < 0 && Hitbox.Left - remainer < tile.Hitbox.Right && Hitbox.Right - remainer > tile.Hitbox.Right)))
                    {
                            cutFlag = true;
                            _speed.X = 0;
                    }
              
                }

                if (!cutFlag)
                {
                    movement.X += Math.Sign(_speed.X);
                }

                remainer++;
            }

            //reset for vertical move
            remainer = 1;
            cutFlag = false;
            // When |speed.Y| is below 1, no step runs and _floor keeps its value. Resting on a
            // tile, speed.Y goes to 0.58, which takes no step. It then reaches 1.16, whose single
            // step hits the tile and resets the speed to 0.
            while (remainer <= Math.Floor(Math.Abs(_speed.Y)) && !cutFlag)
            {
                foreach (Tile tile in _level.TileList)
                {
                    // Shifted by this frame's horizontal steps, which are added only at the end.
                    if ((Hitbox.Left + movement.X < tile.Hitbox.Right && Hitbox.Right + movement.X > tile.Hitbox.Left) &&
                        ((_speed.Y > 0 && Hitbox.Bottom + remainer > tile.Hitbox.Top && Hitbox.Top + remainer < tile.Hitbox.Top) ||
                        (_speed.Y < 0 && Hitbox.Top - remainer < tile.Hitbox.Bottom && Hitbox.Bottom - remainer > tile.Hitbox.Bottom)))
                    {
                        // Only a downward hit marks the floor; hitting a ceiling just stops the
                        // rise.
                        if(_speed.Y > 0)
                            _floor = true;
                        cutFlag = true;
                        _speed.Y = 0;
                    }

                }

                if (!cutFlag)
                {
                    movement.Y += Math.Sign(_speed.Y);
                    // Any free vertical step means the player is airborne.
                    _floor = false;
                }

                remainer++;
            }

            // The fractional part of the speed stays in _speed and is never added to the position.
            _position += movement;
        }

        private void UpdateState()
        {
            // States come from _floor and the keys, not from horizontal speed, so sliding to a
            // stop with no arrow held shows Standing.
            if (!_floor)
            {
                if (_speed.Y < 0)
                {
                    _currentState = State.Jumping;
                }
                else
                {
                    _currentState = State.Falling;
                }
            }
            else
            {
                if (Keyboard.GetState().IsKeyDown(_leftKey) || Keyboard.GetState().IsKeyDown(_rightKey))
                {
                    _currentState = State.Running;
                }
                else
                {
                    _currentState = State.Standing;
                }
            }

            // Right wins when both arrows are held; with neither held, the last facing is kept.
            if (Keyboard.GetState().IsKeyDown(_rightKey))
            {
                _currentDirection = Direction.Right;
            }
            else if(Keyboard.GetState().IsKeyDown(_leftKey))
            { 
                _currentDirection = Direction.Left;
            }
        }

        public override void Update(GameTime gameTime)
        {
            InduceInput();
            InduceFriction();
            InduceGravity();
            ApplyMovement();
            UpdateState();

            // Only the current state's animation advances; the others stay at their last frame and
            // timer.
            _animationSet[_currentState].Update();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle currentSourceRectangle = _animationSet[_currentState].CurrentFrame.Item1;
            Vector2 currentDrawOffset = _animationSet[_currentState].CurrentFrame.Item2;

            SpriteEffects flipDir;
            // Facing left mirrors the drawn image, while the draw offset is still added unchanged.
            if (_currentDirection == Direction.Right)
            {
                flipDir = SpriteEffects.None;
            }
            else
            {
                flipDir = SpriteEffects.FlipHorizontally;
            }

            spriteBatch.Draw(_texture, _position + currentDrawOffset, currentSourceRectangle, Color.White, 0f, Vector2.Zero, 1.0f, flipDir, 0);
        }
    }
}
