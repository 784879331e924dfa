using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Something drawn in a room that touches nothing, such as an explosion. The room keeps these
    /// in their own list; subclasses supply the animation and drawing.
    /// </summary>
    class SpecialEffect
    {
        #region Fields
        protected Room _room;

        protected Vector2 _position;

        protected Animation _animation;
        #endregion

        /// <summary>
        /// With removeOnAnimationEnd the effect leaves the room once the animation set by
        /// InitialiseAnimations has played; otherwise the subclass removes it.
        /// </summary>
        public SpecialEffect(Room room, Vector2 position, bool removeOnAnimationEnd)
        {
            _room = room;
            _position = position;

            // Runs before the subclass's own constructor body, like Entity's.
            InitialiseAnimations();

            if (removeOnAnimationEnd)
                _animation.OnAnimationEnd += animation_OnAnimationEnd;
        }

        //Used to initialise any animations for the effect, if required
        protected virtual void InitialiseAnimations()
        {
        }

        //Update and Draw methods
        public virtual void Update(GameTime gameTime)
        {
            _animation.Update();
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Draws the animation's current frame at the effect's position.
        /// </summary>
        protected void DrawFrame(SpriteBatch spriteBatch, Texture2D texture)
        {
            spriteBatch.Draw(texture, _position + _animation.CurrentFrame.Item2,
                             _animation.CurrentFrame.Item1, Color.White);
        }

        private void animation_OnAnimationEnd(object sender, EventArgs e)
        {
            _room.Remove(this);
        }
    }
}
