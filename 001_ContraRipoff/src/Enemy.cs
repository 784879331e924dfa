/*
 * Base for enemies. Health starts at the maximum the subclass passes in, and the Health setter
 * only limits from above: with MaxHealth 1, Health = 5 stores 1 but Health = -3 stores -3.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace ContraRipoff
{
    /// <summary>
    /// Health is capped at _maxHealth, which each enemy hands to the constructor.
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


        public Enemy(Level level, Vector2 position, int maxHealth) : base(level, position)
        {
            _maxHealth = maxHealth;
            _health = _maxHealth;
        }
    }
}
