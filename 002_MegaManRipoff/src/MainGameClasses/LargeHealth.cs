/*
 * Rides on Item for falling, friction, stopping on tiles and timing out, starting from the speed
 * it was given. It loops two 24 by 24 frames, each held 8 updates, and draws through
 * Item.DrawFrame, so a timed capsule blinks near its end. HealthBoost is a fixed 10.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A large energy capsule that gives the player back a lot of health.
    /// </summary>
    internal class LargeHealth : Item
    {
        static Texture2D _texture;

        Animation _animation;

        public int HealthBoost
        {
            get { return 10; }
        }

        public override Rectangle Hitbox
        {
            // The position is the box's top left corner, matching the frames' zero draw offset.
            get { return new Rectangle((int)_position.X, (int)_position.Y, 24, 24); }
        }

        public LargeHealth(Room room, Vector2 position, bool timeOut, Vector2 speed)
            : base(room, position, timeOut)
        {
            // Item's constructor leaves the speed alone, so this lets a capsule start out moving
            // instead of resting.
            _speed = speed;
        }

        protected override void InitialiseAnimations()
        {
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 24, 24),
                                                                          Vector2.Zero, 8), 0);
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(24, 0, 24, 24),
                                                                   Vector2.Zero, 8));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images\\LargeHealth");
        }

        public override void Update(GameTime gameTime)
        {
            // The animation advances before base.Update, which may remove a timed capsule from the
            // room on this same update.
            _animation.Update();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture, _animation);
        }
    }
}
