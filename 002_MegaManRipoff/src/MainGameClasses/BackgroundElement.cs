using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// One picture of a background. It sits at a place in each room, can drift at a speed, can
    /// follow the camera by a factor for parallax, and can repeat across the room.
    /// </summary>
    class BackgroundElement
    {
        /// <summary>
        /// The background the element belongs to.
        /// </summary>
        private Background _background;

        private string _textureName;
        private Texture2D _texture;

        /// <summary>
        /// Where the element is drawn, measured from the room's top left corner.
        /// </summary>
        private Vector2 _destination;

        private bool _tileX;
        private bool _tileY;

        /// <summary>
        /// How far the element moves each update.
        /// </summary>
        private Vector2 _speed;

        /// <summary>
        /// How much of the camera's movement through the room the element follows: 0 keeps it
        /// fixed to the room, 1 keeps it fixed on the screen.
        /// </summary>
        private Vector2 _scrollFactor;

        /// <summary>
        /// How far the element has moved at its speed so far.
        /// </summary>
        private Vector2 _movement;

        /// <summary>
        /// Creates a BackgroundElement.
        /// </summary>
        /// <param name="background">The background the element belongs to.</param>
        /// <param name="texture">The texture's asset name, without its directory.</param>
        /// <param name="destination">Where the element is drawn, from the room's top left corner.</param>
        /// <param name="tileX">Whether the element repeats across the room's width.</param>
        /// <param name="tileY">Whether the element repeats down the room's height.</param>
        /// <param name="speed">How far the element moves each update.</param>
        /// <param name="scrollFactor">How much of the camera's movement the element follows.</param>
        public BackgroundElement(Background background, string texture, Vector2 destination, bool tileX, bool tileY, Vector2 speed, Vector2 scrollFactor)
        {
            _background = background;
            _textureName = texture;
            _destination = destination;
            _tileX = tileX;
            _tileY = tileY;
            _speed = speed;
            _scrollFactor = scrollFactor;
            _movement = Vector2.Zero;
        }

        /// <summary>
        /// Loads the element's texture.
        /// </summary>
        /// <param name="content">The game's content manager.</param>
        /// <param name="textureDirectory">The location of the texture, ending with its separator.</param>
        public void LoadContent(ContentManager content, string textureDirectory)
        {
            _texture = content.Load<Texture2D>(textureDirectory + _textureName);
        }

        public void Update(GameTime gameTime)
        {
            _movement += _speed;
        }

        /// <summary>
        /// Draws the element into a room.
        /// </summary>
        /// <param name="spriteBatch">The game's sprite batch.</param>
        /// <param name="roomArea">The area of the room drawn into.</param>
        /// <param name="cameraArea">The area the camera covers.</param>
        public void Draw(SpriteBatch spriteBatch, Rectangle roomArea, Rectangle cameraArea)
        {
            Vector2 position = new Vector2(roomArea.X, roomArea.Y) + _destination + _movement
                + new Vector2(cameraArea.X - roomArea.X, cameraArea.Y - roomArea.Y) * _scrollFactor;

            Rectangle destinationRectangle = new Rectangle((int)position.X, (int)position.Y, _texture.Width, _texture.Height);
            Rectangle sourceRectangle = new Rectangle(0, 0, _texture.Width, _texture.Height);

            // A tiled axis spans the whole room. The level draws backgrounds with
            // SamplerState.PointWrap, so a source rectangle larger than the texture repeats it,
            // and its start keeps the copies lined up with the element's position.
            if (_tileX)
            {
                destinationRectangle.X = roomArea.X;
                destinationRectangle.Width = roomArea.Width;
                sourceRectangle.X = roomArea.X - (int)position.X;
                sourceRectangle.Width = roomArea.Width;
            }
            if (_tileY)
            {
                destinationRectangle.Y = roomArea.Y;
                destinationRectangle.Height = roomArea.Height;
                sourceRectangle.Y = roomArea.Y - (int)position.Y;
                sourceRectangle.Height = roomArea.Height;
            }

            spriteBatch.Draw(_texture, destinationRectangle, sourceRectangle, Color.White);
        }
    }
}
