using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// An explosion centred on its position that plays once and then leaves the room.
    /// </summary>
    class ExplosionEffect : SpecialEffect
    {
        static Texture2D _texture;

        public ExplosionEffect(Room room, Vector2 position)
            : base(room, position, true)
        {
        }

        protected override void InitialiseAnimations()
        {
            // Five 32 by 32 frames side by side, shifted by half their size to centre them.
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(000, 0, 32, 32), new Vector2(-16, -16), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(032, 0, 32, 32), new Vector2(-16, -16), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(064, 0, 32, 32), new Vector2(-16, -16), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(096, 0, 32, 32), new Vector2(-16, -16), 3));
            _animation.AddFrame(new Tuple<Rectangle, Vector2, int>(new Rectangle(128, 0, 32, 32), new Vector2(-16, -16), 3));
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\Explosion");
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawFrame(spriteBatch, _texture);
        }
    }
}
