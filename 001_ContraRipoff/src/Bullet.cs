/*
 * An entity that keeps a reference to the entity that fired it.
 */
using Microsoft.Xna.Framework;

namespace ContraRipoff
{
    class Bullet : Entity
    {
        Entity _bulletOwner;

        public Entity BulletOwner
        {
            get { return _bulletOwner; }
        }

        public Bullet(Level level, Vector2 position, Entity bulletOwner) : base(level, position)
        {
            _bulletOwner = bulletOwner;
        }


        /// <summary>
        /// Replaces Entity.Initialise, so a bullet joins Level.BulletList instead of EntityList and
        /// rebuilds Entity's static animation table each time one is created.
        /// </summary>
        protected override void Initialise()
        {
            InitialiseAnimations();
            _level.BulletList.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            if (EntityHelper.IsOffScreen(_level, _position))
            { 
            }
        }
    }
}
