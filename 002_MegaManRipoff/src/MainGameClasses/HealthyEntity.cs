using System;
using Microsoft.Xna.Framework;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// An entity with health that can be hurt and can die.
    /// </summary>
    class HealthyEntity : Entity
    {
        protected int _health;

        #region Properties
        public virtual int Health
        {
            get { return _health; }
            set { _health = value; }
        }
        public virtual int MaxHealth
        {
            // Subclasses that show a health bar give their own maximum.
            get { return 0; }
        }
        #endregion

        public HealthyEntity(Room room, Vector2 position)
            : base(room, position)
        {
        }

        /// <summary>
        /// Health is clamped at 0, and reaching 0 calls Die.
        /// </summary>
        protected virtual void GetHurt(int damage)
        {
            _health = Math.Max(0, _health - damage);
            if (_health == 0)
            {
                Die();
            }
        }

        /// <summary>
        /// By default a dead entity simply leaves the room.
        /// </summary>
        protected virtual void Die()
        {
            _room.Remove(this);
        }
    }
}
