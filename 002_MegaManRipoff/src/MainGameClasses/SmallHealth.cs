/*
 * Shares Item's falling, friction, tile stops and timeout, beginning from the speed passed in. Two
 * 16 by 16 frames alternate every 8 updates and are drawn through Item.DrawFrame, which makes a
 * timed pellet blink before it goes. HealthBoost is a fixed 2, a fifth of the large capsule's.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A small energy pellet that gives the player back a little health.
    /// </summary>
    internal class SmallHealth : Item
    {
        static Texture2D _texture;

        Animation _animation;

        public int HealthBoost
        {
            get { return 2; }
        }

        public override Rectangle Hitbox
        {
            // The top left corner is the position, the same as the frames' zero offset, so box and
            // sprite line up.
            get { return new Rectangle((int)_position.X, (int)_position.Y, 16, 16); }
        }

        public SmallHealth(Room room, Vector2 position, bool timeOut, Vector2 speed)
            : base(room, position, timeOut)
        {
            // Assigned here because the base constructor does not set a speed, so a pellet can be
            // launched rather than placed.
            _speed = speed;
        }

        protected override void InitialiseAnimations()
        {
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 16, 16),
                                                                          Vector2.Zero, 8), 0);
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(16, 0, 16, 16),
                                                                   Vector2.Zero, 8));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images\\SmallHealth");
        }

        public override void Update(GameTime gameTime)
        {
            // The frame is stepped before base.Update, since that call can take a timed pellet out
            // of the room.
            _animation.Update();

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture, _animation);
        }
    }
}
