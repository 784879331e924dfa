using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// One of the glowing rings thrown out when the player (or a boss) explodes. It moves at a
    /// fixed speed and leaves the room once it is out of view.
    /// </summary>
    class PlayerDeathEffect : SpecialEffect
    {
        static Texture2D _texture;

        Vector2 _speed;

        public PlayerDeathEffect(Room room, Vector2 position, Vector2 speed)
            : base(room, position, false)
        {
            _speed = speed;
        }

        protected override void InitialiseAnimations()
        {
            // Four 24 by 24 frames side by side, centred on the position and looping.
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 0, 24, 24), new Vector2(-12, -12), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(24, 0, 24, 24), new Vector2(-12, -12), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(48, 0, 24, 24), new Vector2(-12, -12), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(72, 0, 24, 24), new Vector2(-12, -12), 3));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\PlayerDeathEffect");
        }

        public override void Update(GameTime gameTime)
        {
            _position += _speed;

            if (!_room.Camera.IsInView(_position, _animation))
            {
                _room.Remove(this);
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture);
        }
    }
}
