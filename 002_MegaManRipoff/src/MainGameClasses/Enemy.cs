using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// An entity that hurts the player on contact and takes the player's bullets. Subclasses call
    /// base.Update after their own logic.
    /// </summary>
    class Enemy : HealthyEntity
    {
        /// <summary>
        /// How many updates an enemy cannot be hurt for after a hit.
        /// </summary>
        private const int InvincibilityDuration = 10;

        #region Fields
        protected int _invincibiltyTimer;
        protected bool _deflectBullets;
        #endregion

        #region Properties
        /// <summary>
        /// The damage the player takes on touching this enemy.
        /// </summary>
        public virtual int Damage
        {
            get { return 0; }
        }

        protected static SoundEffect ShootSound
        {
            get;
            private set;
        }
        #endregion

        public Enemy(Room room, Vector2 position)
            : base(room, position)
        {
        }

        public static void LoadContent(ContentManager content)
        {
            ShootSound = content.Load<SoundEffect>(@"Sounds\PlayerShoot");
        }

        /// <summary>
        /// Turns the enemy towards the player; the player straight above or below leaves the
        /// facing as it was.
        /// </summary>
        protected void FacePlayer()
        {
            if (_room.PlayerOne.Hitbox.Center.X < Hitbox.Center.X)
                _direction = Direction.Left;
            else if (_room.PlayerOne.Hitbox.Center.X > Hitbox.Center.X)
                _direction = Direction.Right;
        }

        /// <summary>
        /// Draws the animation's current frame, flipped when facing right since the sheets face
        /// left. While invincible it is skipped on alternate pairs of updates, so the enemy
        /// flickers.
        /// </summary>
        protected void DrawFrame(SpriteBatch spriteBatch, Texture2D texture, Animation animation, float layerDepth)
        {
            if (_invincibiltyTimer / 2 % 2 == 0)
            {
                SpriteEffects spriteEffect;

                if (_direction == Direction.Right)
                    spriteEffect = SpriteEffects.FlipHorizontally;
                else
                    spriteEffect = SpriteEffects.None;

                spriteBatch.Draw(texture, _position + animation.CurrentFrame.Item2,
                                 animation.CurrentFrame.Item1, Color.White, 0, Vector2.Zero, 1,
                                 spriteEffect, layerDepth);
            }
        }

        /// <summary>
        /// The player's bullets are deflected while _deflectBullets is set. Otherwise a bullet hurts
        /// the enemy, which then cannot be hurt for a short while, and the bullet is removed if it is
        /// destroyed on collision.
        /// </summary>
        private void CollideWithBullets()
        {
            foreach (Bullet bullet in _room.Bullets)
            {
                if (bullet.BulletOwner is Player && Hitbox.Intersects(bullet.Hitbox))
                {
                    if (_deflectBullets)
                    {
                        bullet.Deflect();
                    }
                    else if (_invincibiltyTimer <= 0)
                    {
                        // The timer is set before GetHurt, so a Die override that sets its own
                        // timer keeps it.
                        _invincibiltyTimer = InvincibilityDuration;
                        GetHurt(bullet.Damage);

                        // Remove (not the room's list) lets the bullet tell its owner it is gone.
                        if (bullet.DestroyOnCollision)
                            bullet.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// An explosion is left where the enemy was.
        /// </summary>
        protected override void Die()
        {
            _room.Add(new ExplosionEffect(_room, new Vector2(Hitbox.Center.X, Hitbox.Center.Y)));
            _room.Remove(this);
        }

        public override void Update(GameTime gameTime)
        {
            CollideWithBullets();

            if (_invincibiltyTimer > 0)
                _invincibiltyTimer--;
        }
    }
}
