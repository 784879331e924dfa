/*
 * A horizontal beam that grows from the point where it spawned. The base Update moves _position by
 * the speed each update while _startPosition stays fixed. The hitbox spans from the start to the
 * current X at 16 pixels tall. It passes false for both destroyOnCollision and
 * initialiseAnimations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace MegaManRipoff.MainGameClasses
{
    internal class QuickManLaser : Bullet
    {
        private static Texture2D _texture;
        private Vector2 _startPosition;

        public override Rectangle Hitbox
        {
            get
            {
                // Start X 100 and position X 130 give X 100, width 30; position X 70 gives X 70,
                // width 30; equal X gives width 0.
                if (_position.X > _startPosition.X)
                    return new Rectangle((int)_startPosition.X, (int)_position.Y, (int)(_position.X - _startPosition.X), 16);
                
                return new Rectangle((int)_position.X, (int)_position.Y, (int)(_startPosition.X - _position.X), 16);
            }
        }

        public QuickManLaser(Room room, Vector2 position, Entity bulletOwner, int damage, Vector2 speed)
            : base(room, position, bulletOwner, damage, speed, false, false)
        {
            _startPosition = position;
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images\\Laser");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle source;
            if (_position.X < _startPosition.X)
                source = new Rectangle((int)_position.X, 0, Hitbox.Width, Hitbox.Height);
            else
                source = new Rectangle(0, 0, Hitbox.Width, Hitbox.Height);

            // The destination is the hitbox itself, so the drawn beam always covers exactly the
            // collision area.
            spriteBatch.Draw(_texture, Hitbox, source, Color.White);
        }
    }
}
