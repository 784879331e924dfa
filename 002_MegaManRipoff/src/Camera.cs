using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff
{
    /// <summary>
    /// A fixed view of 512 by 288 pixels, scaled up to fill the back buffer.
    /// </summary>
    class Camera
    {
        /// <summary>
        /// The width of the view in game pixels.
        /// </summary>
        public const int ViewWidth = 512;

        /// <summary>
        /// The height of the view in game pixels.
        /// </summary>
        public const int ViewHeight = 288;

        private GraphicsDevice _graphicsDevice;
        private Vector2 _position;

        /// <summary>
        /// Gets the area the view covers, at the camera's position.
        /// </summary>
        public Rectangle Area
        {
            get { return new Rectangle((int)_position.X, (int)_position.Y, ViewWidth, ViewHeight); }
        }

        /// <summary>
        /// Gets the matrix that scales the view to the size of the back buffer.
        /// </summary>
        public Matrix ScaleTransformation
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a Camera object.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device, whose back buffer the view fills.</param>
        /// <param name="position">The top left corner of the view.</param>
        public Camera(GraphicsDevice graphicsDevice, Vector2 position)
        {
            _graphicsDevice = graphicsDevice;
            _position = position;

            Update();
        }

        /// <summary>
        /// Updates the scale, so it follows any change to the back buffer size.
        /// </summary>
        public void Update()
        {
            ScaleTransformation = Matrix.CreateScale((float)_graphicsDevice.PresentationParameters.BackBufferWidth / ViewWidth,
                                                     (float)_graphicsDevice.PresentationParameters.BackBufferHeight / ViewHeight,
                                                     1);
        }
    }
}
