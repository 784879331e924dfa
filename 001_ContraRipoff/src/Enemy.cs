using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ContraRipoff
{
    /// <summary>
    /// Health is capped at _maxHealth, which is never assigned here.
    /// </summary>
    class Enemy : Entity
    {
        protected enum Direction
        {
            Left,
            Right
        }

        Direction _currentDirection;

        int _health;
        /// <summary>
        /// Never assigned, so it keeps the int default of 0.
        /// </summary>
        readonly int _maxHealth;

        int _damage;
        bool _deflectBullets;

        public int Health
        {
            get { return _health; }
            set { _health = Math.Min(value, _maxHealth); }
        }

        public int MaxHealth
        {
            get { return _maxHealth; }
        }


        public Enemy(Level level, Vector2 position) : base(level, position)
        {
            // Sets health to 0, since _maxHealth is 0 here.
            _health = _maxHealth;
        }
    }
}
