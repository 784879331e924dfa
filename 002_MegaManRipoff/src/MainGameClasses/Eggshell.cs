/*
 * Draws one half of a broken shell that is launched up and sideways, falls under gravity and
 * removes itself once it leaves the camera view. The constructor picks the half's launch velocity
 * and animation, and Update moves it each tick.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MegaManRipoff.MainGameClasses
{
    class Eggshell : SpecialEffect
    {
        public enum Half
        {
            Left,
            Right
        }

        static Texture2D _texture;
        Vector2 _speed;
        Half _currentHalf;
        Animation _animationLeft;
        Animation _animationRight;

        public Eggshell(Room room, Vector2 position, Half half)
            : base(room, position, false)
        {
            // The half-animations must already be built by InitialiseAnimations when this body
            // runs, or _animation is left null.
            _currentHalf = half;
            if (_currentHalf == Half.Left)
            {
                _speed = new Vector2(-3, -5);
                _animation = _animationLeft;
            }
            else
            {
                _speed = new Vector2(3, -5);
                _animation = _animationRight;
            }
        }

        protected override void InitialiseAnimations()
        {
            // Every 2 ticks each half switches between its shell image and an empty rectangle.
            _animationLeft = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 15, 31), Vector2.Zero, 2));
            _animationLeft.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(), Vector2.Zero, 2));

            _animationRight = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(16, 0, 16, 31), Vector2.Zero, 2));
            _animationRight.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(), Vector2.Zero, 2));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\Eggshell");
        }

        public override void Update(GameTime gameTime)
        {
            _speed = EntityHelper.InduceGravity(_speed);
            _position += _speed;

            // The 15 by 31 box stands for the shell's size at its current position; once that box
            // is outside the view the shell is taken out of the room.
            if (!_room.Camera.IsInView(new Rectangle((int)_position.X, (int)_position.Y, 15, 31)))
            {
                _room.Remove(this);
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle sourceRectangle = _animation.CurrentFrame.Item1;
            Vector2 drawOffset = _animation.CurrentFrame.Item2;

            spriteBatch.Draw(_texture, _position + drawOffset, sourceRectangle, Color.White);
        }
    }
}
