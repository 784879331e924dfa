using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A vertical health bar on the heads-up display: one notch for each point of MaxHealth, filled
    /// from the bottom up to Health.
    /// </summary>
    class HealthBar : IHudComponent
    {
        /// <summary>
        /// The look of the notches: the player's, or a boss's.
        /// </summary>
        public enum Design { Normal, Boss }

        private const int BorderSize = 2;
        private const int NotchWidth = 9;
        private const int NotchHeight = 3;
        private const int NotchGap = 1;

        /// <summary>
        /// The texture is 18 by 3: the Normal notch on the left and the Boss notch on the right.
        /// Its top left pixel, tinted black, also fills the bar's background.
        /// </summary>
        private static Texture2D _texture;

        private HealthyEntity _healthyEntity;
        private Vector2 _position;
        private Color _colour;
        private Design _design;

        public HealthyEntity HealthyEntity { get { return _healthyEntity; } }

        public Vector2 Position { get { return _position; } }

        /// <summary>
        /// Creates a HealthBar.
        /// </summary>
        /// <param name="healthyEntity">The entity whose health is shown.</param>
        /// <param name="position">The top left corner of the bar.</param>
        /// <param name="colour">The tint of the filled notches.</param>
        /// <param name="design">The look of the notches.</param>
        public HealthBar(HealthyEntity healthyEntity, Vector2 position, Color colour, Design design)
        {
            _healthyEntity = healthyEntity;
            _position = position;
            _colour = colour;
            _design = design;
        }

        /// <summary>
        /// Loads the notch texture shared by every health bar.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            _texture = content.Load<Texture2D>(@"Images\HealthBar");
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // For example, a maximum of 28 gives a bar 13 pixels wide and 115 high.
            int width = BorderSize * 2 + NotchWidth;
            int height = BorderSize * 2 + _healthyEntity.MaxHealth * (NotchHeight + NotchGap) - NotchGap;

            spriteBatch.Draw(_texture, new Rectangle((int)_position.X, (int)_position.Y, width, height), new Rectangle(0, 0, 1, 1), Color.Black);

            Rectangle notchSource = new Rectangle(_design == Design.Normal ? 0 : NotchWidth, 0, NotchWidth, NotchHeight);

            // Empty notches are left undrawn, so the black background shows through them.
            for (int i = 0; i < _healthyEntity.Health; i++)
            {
                Vector2 notchPosition = new Vector2(_position.X + BorderSize,
                                                    _position.Y + height - BorderSize - NotchHeight - i * (NotchHeight + NotchGap));

                spriteBatch.Draw(_texture, notchPosition, notchSource, _colour);
            }
        }
    }
}
