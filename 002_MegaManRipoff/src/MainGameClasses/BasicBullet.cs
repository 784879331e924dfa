/*
 * A small bullet with an 8x7 hitbox, drawn from a bullets texture that every instance shares. It
 * moves through the base Bullet update and removes itself once the room's camera no longer sees
 * it, raising OnBulletRemove before it leaves the room. Deflecting it bends its velocity onto a
 * diagonal and empties its hitbox, so it keeps flying but can no longer hit anything. LoadContent
 * must run before the first Draw, because the texture is static.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    internal class BasicBullet : Bullet
    {
        private static Texture2D _texture;

        public event BulletRemove OnBulletRemove;

        private bool _deflected;

        public override Rectangle Hitbox
        {
            get
            {
                // After Deflect, an empty rectangle is returned so the bullet stops colliding
                // while it flies away.
                if (_deflected) return new Rectangle();
                return new Rectangle((int)_position.X, (int)_position.Y, 8, 7);
            }
        }

        /// <summary>
        /// Passes true so the base constructor calls InitialiseAnimations and builds the
        /// single-frame animation.
        /// </summary>
        public BasicBullet(Room room, Vector2 position, Entity bulletOwner, int damage, Vector2 speed, bool destroyOnCollision)
            : base(room, position, bulletOwner, damage, speed, destroyOnCollision, true)
        {
        }

        protected override void InitialiseAnimations()
        {
            _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(00, 00, 08, 7), Vector2.Zero, 0), 0);
        }

        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>("Images/Bullets");
        }

        public override void Remove()
        {
            if (OnBulletRemove != null)
            {
                // Listeners are told before base.Remove drops the bullet from the room.
                OnBulletRemove(this, new EventArgs());
            }

            base.Remove();
        }

        public override void Deflect()
        {
            // The old X speed becomes the length and the angle is 180 + 45 * sign: 225 degrees for
            // a rightward bullet, 135 for a leftward one, and 180 if X speed is 0.
            _speed = EntityHelper.RadialToVector(_speed.X, MathHelper.ToRadians(180 + 45 * Math.Sign(_speed.X)));

            _deflected = true;
        }

        #region Main Four Functions
        public override void Update(GameTime gameTime)
        {
            // The view check comes before movement, so base.Update still moves the bullet on the
            // update it is removed.
            if (!_room.Camera.IsInView(_position, _animation))
            {
                Remove();
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle sourceRectangle = _animation.CurrentFrame.Item1;
            Vector2 sourceOrigin = _animation.CurrentFrame.Item2;

            spriteBatch.Draw(_texture, _position + sourceOrigin,
                             sourceRectangle, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }
        #endregion
    }
}
