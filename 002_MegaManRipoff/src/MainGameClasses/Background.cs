using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Shared backdrop that can span several rooms and is drawn once for each room in the level's
    /// active rooms.
    /// </summary>
    class Background
    {
        /// <summary>
        /// The level the background belongs to.
        /// </summary>
        protected Level _level;
        
        /// <summary>
        /// The rooms the background belong to.
        /// </summary>
        protected System.Collections.Generic.List<Room> _rooms;

        /// <summary>
        /// The backgrounds elements that make up the background.
        /// </summary>
        private System.Collections.Generic.List<BackgroundElement> _backgroundElements;
          
        /// <summary>
        /// Creates an empty Background.
        /// </summary>
        public Background()
        {
            _backgroundElements = new System.Collections.Generic.List<BackgroundElement>();

            _rooms = new System.Collections.Generic.List<Room>();
        }

        /// <summary>
        /// Loads the content specific to the background.
        /// </summary>
        /// <param name="content">The game's content manager.</param>
        /// <param name="textureDirectory">The location of the textures.</param>
        public void LoadContent(ContentManager content, string textureDirectory)
        {
            foreach (BackgroundElement backgroundElement in _backgroundElements)
            {
                backgroundElement.LoadContent(content, textureDirectory);
            }
        }

        /// <summary>
        /// Assigns a level to the background.
        /// </summary>
        /// <param name="level">The level to be assigned.</param>
        public void AssignLevel(Level level)
        {
            _level = level;
        }

        /// <summary>
        /// Assigns a room to the background.
        /// </summary>
        /// <param name="room">The room to be assigned.</param>
        public void AssignRoom(Room room)
        {
            _rooms.Add(room);
        }

        /// <summary>
        /// Adds a background element to the background.
        /// </summary>
        /// <param name="backgroundElement">The background element to be added.</param>
        public void AddBackgroundElement(BackgroundElement backgroundElement)
        {
            _backgroundElements.Add(backgroundElement);
        }

        /// <summary>
        /// Updates the background and all its elements.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            foreach (BackgroundElement backgroundElement in _backgroundElements)
            {
                backgroundElement.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws each element of the background into every active room it belongs to.
        /// </summary>
        /// <param name="spriteBatch">The game's sprite batch.</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Room room in _rooms)
            {
                // Rooms that are not active are skipped, so elements are drawn only where a room
                // is currently live.
                if (_level.ActiveRooms.Contains(room))
                {
                    foreach (BackgroundElement backgroundElement in _backgroundElements)
                    {
                        // Each element is given the room's area and the camera area so it can
                        // place itself relative to both.
                        backgroundElement.Draw(spriteBatch, room.Area, room.Camera.Area);
                    }
                }
            }
        }
    }
}
