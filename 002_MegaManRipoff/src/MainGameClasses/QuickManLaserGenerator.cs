/*
 * An invisible, one-shot spawner. It counts _delay down once per update, and at zero it adds one
 * QuickManLaser at its own position, plays the laser sound and removes itself. The laser moves
 * horizontally at _laserSpeed times (int)_direction. Damage and speed are static, set by
 * difficulty in Initialise. LoadContent also loads the laser's texture, so it must run before any
 * laser is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace MegaManRipoff.MainGameClasses
{
    class QuickManLaserGenerator : Enemy
    {
        #region Fields
        private int _delay;

        private static int _laserDamage;
        private static int _laserSpeed;

        private static Microsoft.Xna.Framework.Audio.SoundEffect _laserSound;
        #endregion

        public QuickManLaserGenerator(Room room, Vector2 position, int delay, Direction direction)
            : base(room, position)
        {
            _delay = delay;
            _direction = direction;
        }

        public static void Initialise(GameDifficulty gameDifficulty)
        {
            switch (gameDifficulty)
            {
                case GameDifficulty.Easy: _laserDamage = 14; _laserSpeed = 5; break;
                case GameDifficulty.Hard: _laserDamage = 28; _laserSpeed = 7; break;

                default: _laserDamage = 28; _laserSpeed = 6; break;
            }
        }

        protected override void InitialiseAnimations()
        {
        }

        public static void LoadContent(ContentManager content)
        {
            // Game1.DEBUG picks a different laser sound asset.
            if (Game1.DEBUG)
                _laserSound = content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds\\LaserDebug");
            else
                _laserSound = content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("Sounds\\Laser");
            QuickManLaser.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            // The counter is decremented first, so a delay of 60 fires on the 60th update and a
            // delay of 0 or less fires on the first.
            if (--_delay <= 0)
            {
                _room.Add(new QuickManLaser(_room, _position, this,
                                            _laserDamage,
                                            new Vector2(_laserSpeed * (int)_direction, 0)));

                // Holding L plays at full volume and normal pitch with a random pan: NextDouble
                // gives 0 to under 1, so the pan runs from -1 to under 1.
                if (UI.InputHelper.IsKeyHeld(Microsoft.Xna.Framework.Input.Keys.L))
                    _laserSound.Play(1, 0, (float)(new Random().NextDouble() * 2) - 1);
                else
                    _laserSound.Play();

                // Removal in the same update means each generator fires exactly one laser.
                _room.Remove(this);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            
        }
    }
}
