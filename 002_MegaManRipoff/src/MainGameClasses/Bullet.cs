/*
 * Base for projectiles: it stores the room, position, owner, damage and a per-update speed. Update
 * adds the speed to the position on each call, and Remove asks the room to drop the bullet. The
 * default hitbox is empty and Draw does nothing, so subclasses supply both. Deflect by default
 * just removes the bullet. A constructor flag decides whether the virtual InitialiseAnimations
 * runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    internal class Bullet
    {
        #region Fields
        protected Room _room;

        protected Vector2 _position;
        protected Vector2 _speed;

        protected Entity _bulletOwner;
        protected Animation _animation;

        protected int _damage;

        private readonly bool _destroyOnCollision;
        #endregion

        #region Properties
        public Vector2 Position
        {
            get { return _position; }
        }
        /// <summary>
        /// An empty rectangle, so a bullet that doesn't override this has no collision area.
        /// </summary>
        public virtual Rectangle Hitbox
        {
            get { return new Rectangle(); }
        }
        public Entity BulletOwner
        {
            get { return _bulletOwner; }
        }
        public int Damage
        {
            get { return _damage; }
        }
        public virtual bool DestroyOnCollision
        {
            get { return _destroyOnCollision; }
        }
        #endregion

        protected Bullet(Room room, Vector2 position, Entity bulletOwner, int damage, Vector2 speed, bool destroyOnCollision, bool initialiseAnimations)
        {
            _room = room;
            _position = position;
            _bulletOwner = bulletOwner;

            _damage = damage;

            _speed = speed;
            _destroyOnCollision = destroyOnCollision;

            // This virtual call runs the subclass override before the subclass constructor body,
            // so overrides must not depend on fields that body sets.
            if (initialiseAnimations) InitialiseAnimations();
        }

        //Used to initialise any animations for the bullets, if required
        protected virtual void InitialiseAnimations()
        {
        }

        public virtual void Remove()
        {
            _room.Remove(this);
        }

        public virtual void Deflect()
        {
            Remove();
        }

        //Update and Draw methods
        public virtual void Update(GameTime gameTime)
        {
            // Movement is a fixed step per Update call; gameTime is not used to scale it.
            _position += _speed;
        }

        //If required
        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }
    }
}
