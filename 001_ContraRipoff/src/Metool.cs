/*
 * A one-health enemy with its own texture and animation table, keyed by its own State enum. These
 * hide Entity's members of the same names and are filled by the static InitialiseAnimations and
 * LoadContent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ContraRipoff
{
    class Metool : Enemy
    {
        enum State
        {
            Hiding,
            Shooting
        }

        /// <summary>
        /// Never assigned, so it keeps the default Hiding, the only state that has an animation.
        /// </summary>
        State _currentState;

        static Texture2D _texture;
        static Dictionary<State, Animation> _animationSet;

        /// <summary>
        /// Handed to Enemy's constructor as the maximum and starting health.
        /// </summary>
        static readonly int _maxHealth = 1;

        /// <summary>
        /// The value passed to base must be static, because a base constructor call cannot
        /// reference instance fields.
        /// </summary>
        public Metool(Level level, Vector2 position) : base(level, position, _maxHealth)
        {
        }


        public static void InitialiseAnimations()
        {
            _animationSet = new Dictionary<State, Animation>();
            // A single 32 by 32 frame from the sheet's top-left corner, held indefinitely.
            _animationSet.Add(State.Hiding, new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 32, 32), Vector2.Zero, 0), LoopType.Once));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images/PotatoMan");
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle currentSourceRectangle = _animationSet[_currentState].CurrentFrame.Item1;
            Vector2 currentDrawOffset = _animationSet[_currentState].CurrentFrame.Item2;

            spriteBatch.Draw(_texture, _position + currentDrawOffset, currentSourceRectangle, Color.White);
        }
    }
}
