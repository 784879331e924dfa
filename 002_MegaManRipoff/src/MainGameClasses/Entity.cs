using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Base for everything that lives in a room's entity list. Subclasses supply the hitbox,
    /// animations, updating and drawing.
    /// </summary>
    class Entity
    {
        /// <summary>
        /// The values are signs, so code can multiply by (int)_direction.
        /// </summary>
        public enum Direction
        {
            Left = -1,
            None = 0,
            Right = 1
        }

        #region Fields
        protected Room _room;

        protected Vector2 _position;
        protected Vector2 _speed;

        protected Direction _direction;
        #endregion

        #region Properties
        public Vector2 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public Vector2 Speed
        {
            get { return _speed; }
        }
        public Direction CurrentDirection
        {
            get { return _direction; }
        }
        public virtual Rectangle Hitbox
        {
            // The default box is empty, so a plain Entity collides with nothing.
            get { return new Rectangle(); }
        }
        #endregion

        public Entity(Room room, Vector2 position)
        {
            _room = room;
            _position = position;

            // Virtual call from the constructor: overrides run before the subclass's own
            // constructor body, so they must not depend on fields that body sets.
            InitialiseAnimations();
        }

        //Used to initialise any animations for the entity, if required
        protected virtual void InitialiseAnimations()
        {
        }

        //Update and Draw methods
        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
