/*
 * Defines a cake item drawn with one shared static texture and a fixed 24-by-24 hitbox anchored at
 * its position. LoadContent has to run before any cake is drawn, since Draw reads the shared
 * texture. It sets up no animations and adds nothing to the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    class Cake : Item
    {
        private static Texture2D _texture;

        public override Rectangle Hitbox
        {
            get
            {
                // The box starts at the truncated position, so fractional coordinates round toward
                // zero.
                return new Rectangle((int)_position.X, (int)_position.Y, 24, 24);
            }
        }

        public Cake(Room room, Vector2 position)
            : base(room, position, false)
        {
            
        }

        protected override void InitialiseAnimations()
        {
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\Cake");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_texture, _position, Color.White);
        }
    }
}
