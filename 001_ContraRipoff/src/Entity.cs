/*
 * Base for game objects. It holds position, speed and the owning level, registers itself with the
 * level when constructed, and draws the current frame of an animation. Texture and animation table
 * are static, so LoadContent and InitialiseAnimations must run before the first Draw. Subclasses
 * that draw differently declare their own copies of these.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ContraRipoff
{
    class Entity
    {
        protected Vector2 _position;
        protected Vector2 _speed;
        protected Level _level;

        enum State
        {
            None
        }

        State _currentState;

        static Texture2D _texture;
        static Dictionary<State, Animation> _animationSet;

        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Vector2 Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public virtual Rectangle Hitbox
        {
            // Player hides this with new, so a Player referenced as an Entity returns this empty
            // rectangle.
            get { return new Rectangle(); }
        }

        public Entity(Level level, Vector2 position)
        {
            _level = level;
            _position = position;
            _currentState = State.None;
            // Initialise is virtual and runs before any subclass constructor body. Player and
            // Bullet replace it, so only entities that keep this version, such as Metool, are
            // added to EntityList, and that list must already exist.
            Initialise();
        }

        protected virtual void Initialise()
        {
            _level.EntityList.Add(this);
        }

        public static void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();
            _animationSet.Add(State.None, new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 0, 0), Vector2.Zero, 0), LoopType.Once));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images/NoTexture");
        }

        public virtual void Update(GameTime gameTime)
        {

        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Rectangle currentSourceRectangle = _animationSet[_currentState].CurrentFrame.Item1;
            Vector2 currentDrawOffset = _animationSet[_currentState].CurrentFrame.Item2;

            spriteBatch.Draw(_texture, _position + currentDrawOffset, currentSourceRectangle, Color.White);
        }
    }
}
