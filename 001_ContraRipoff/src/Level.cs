/*
 * Builds a fixed test stage: the player, three rows of tiles, one Metool and an empty bullet list.
 * LoadContent fills the static textures of Tile, Player and Metool. Each Update moves only the
 * player. Draw paints tiles, player, other entities, bullets and then the debug text, so each
 * later item overlaps the earlier ones.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ContraRipoff
{
    class Level
    {
        Vector2 _startPosition;

        Player _playerOne;
        List<Entity> _entityList;
        List<Bullet> _bulletList;
        List<Tile> _tileList;

        string _tileTextureName;
        Texture2D _tileTexture;

        SpriteFont _debugFont;
        string _debugString;

        public Player PlayerOne
        {
            get { return _playerOne; }
        }

        public List<Entity> EntityList
        {
            get { return _entityList; }
            set { _entityList = value; }
        }

        public List<Bullet> BulletList
        {
            get { return _bulletList; }
            set { _bulletList = value; }
        }

        public List<Tile> TileList
        {
            get { return _tileList; }
        }

        public string DebugString
        {
            get { return _debugString; }
            set { _debugString = value; }
        }

        public Level(Vector2 startPosition, string tileTextureName)
        {
            _startPosition = startPosition;
            _tileTextureName = tileTextureName;
            _debugString = "";
        }

        public void Initialise()
        {
            // The player is created before EntityList exists; this works because Player.Initialise
            // does not add it to that list.
            _playerOne = new Player(this, _startPosition);

            _tileList = new List<Tile>();
            // Each row steps by TILE_WIDTH. x 100 to 676 gives 19 tiles at y 200, x 0 to 384 gives
            // 13 at y 264, and x 300 to 780 gives 16 at y 296. The last two rows touch, since 264
            // + 32 = 296.
            for (int i = 100; i < 700; i += Tile.TILE_WIDTH)
            {
                _tileList.Add(new Tile(new Vector2(i, 200), new Vector2(0, 0))); 
            }

            for (int i = 0; i < 400; i += Tile.TILE_WIDTH)
            {
                _tileList.Add(new Tile(new Vector2(i, 264), new Vector2(0, 0))); 
            }

            for (int i = 300; i < 800; i += Tile.TILE_WIDTH)
            {
                _tileList.Add(new Tile(new Vector2(i, 296), new Vector2(0, 0))); 
            }

            // Must exist before the Metool is built, because its inherited Initialise adds it
            // here; the new object needs no variable.
            _entityList = new List<Entity>();
            new Metool(this, new Vector2(400, 150));

            _bulletList = new List<Bullet>();
            
            // Player.Update indexes this table, so it must be filled before the first
            // Level.Update.
            Player.InitialiseAnimations();
            Metool.InitialiseAnimations();
        }

        public void LoadContent(ContentManager content)
        {
            _debugFont = content.Load<SpriteFont>("Fonts/Calibri");
            _tileTexture = content.Load<Texture2D>("Images/" + _tileTextureName);
            //set static means we only need to set the texture once
            Tile.Texture = _tileTexture;

            Player.LoadContent(content);
            Metool.LoadContent(content);
        }

        public void Update(GameTime gameTime)
        {
            _playerOne.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Tile tile in _tileList)
            {
                tile.Draw(spriteBatch);
            }

            _playerOne.Draw(spriteBatch);
            
            foreach (Entity entity in _entityList)
            { 
                entity.Draw(spriteBatch);
            }

            foreach (Bullet bullet in _bulletList)
            {
                bullet.Draw(spriteBatch);
            }

            // DebugString can be set from elsewhere and is printed at (400, 100) every frame.
            spriteBatch.DrawString(_debugFont, _debugString, new Vector2(400, 100), Color.Black);
        }
    }
}
