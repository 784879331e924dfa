using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff
{
    /// <summary>
    /// A screen of the game that Game1 runs, such as the title screen or the main game. Game1
    /// calls Initialise, then LoadContent, then Update and Draw once per frame.
    /// </summary>
    public abstract class GameState
    {
        /// <summary>
        /// The main game class, kept for its graphics device.
        /// </summary>
        protected Game1 _game1;

        /// <summary>
        /// Raised when the state quits to another state.
        /// </summary>
        public abstract event GameStateQuit OnGameStateQuit;

        /// <summary>
        /// Creates a GameState object.
        /// </summary>
        /// <param name="game1">The main game class.</param>
        public GameState(Game1 game1)
        {
            _game1 = game1;
        }

        /// <summary>
        /// Initialises the state.
        /// </summary>
        public abstract void Initialise();

        /// <summary>
        /// Loads the content specific to the state.
        /// </summary>
        public abstract void LoadContent(ContentManager content);

        /// <summary>
        /// Updates the state. The state updates the InputHelper itself.
        /// </summary>
        public abstract void Update(GameTime gameTime);

        /// <summary>
        /// Draws the state. The state begins and ends its own sprite batches.
        /// </summary>
        public abstract void Draw(SpriteBatch spriteBatch);
    }
}
