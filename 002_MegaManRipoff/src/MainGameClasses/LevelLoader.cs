/*
 * Builds a Level from an XML description and one text grid per room, all under the content root's
 * Levels folder. CreateLevel walks forward through the XML and hands subtree readers to helpers
 * for the tileset, the backgrounds and the rooms. CreateRooms places each room relative to the
 * previous one according to that room's nextRoomLocation. It then reads the room's entities,
 * filtered by the current difficulty, and its tile file, shifting both by the room's position.
 * Entities are not built here; they are passed to Room as tuples of type, position and constructor
 * arguments. Missing or malformed data surfaces as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// A class used to load level files. Reads a .xml for level and room info.
    /// </summary>
    class LevelLoader
    {
        /// <summary>
        /// The names must match the Tile element's "type" attribute exactly, since Enum.Parse is
        /// case-sensitive by default and throws on an unknown name.
        /// </summary>
        private enum TileType { Solid, Background, Ice }
        /// <summary>
        /// A room's tile grid is read from its "name" attribute plus this extension, inside the
        /// level directory.
        /// </summary>
        private const string RoomFileExtension = ".room";

        private string _levelPath;
        private string _xmlName;
        private MainGame _mainGame;

        /// <summary>
        /// Initialises a new LevelLoader instance.
        /// </summary>
        /// <param name="levelPath">The path to the *.xml file containing the level data</param>
        public LevelLoader(MainGame mainGame, string levelPath, string xmlName)
        {
            // This must be assigned before the checks below, because ContentPath reads _mainGame.
            _mainGame = mainGame;
            // Validate given directories/files
            if (!Directory.Exists(this.ContentPath() + levelPath))
                throw new Exception("The specified level directory \"" + this.ContentPath() + 
                    levelPath + "\" was not found.");
            // Both the directory and the XML file are checked up front, so a bad path fails here
            // rather than partway through CreateLevel.
            if (!File.Exists(this.ContentPath() + levelPath + xmlName))
                throw new Exception("The level's XML document \"" + this.ContentPath() + 
                    levelPath + xmlName + "\" was not found.");
            _levelPath = levelPath;
            _xmlName = xmlName;
        }

        /// <summary>
        /// Every level path is built from this root, so "levelPath" must end with a slash and
        /// "xmlName" must be a bare file name. For example, "Level1/" plus "level.xml" gives
        /// RootDirectory/Levels/Level1/level.xml. Slashes are used because System.IO on Linux takes
        /// a backslash as part of a file name.
        /// </summary>
        private string ContentPath()
        {
            return _mainGame.Content.RootDirectory + "/Levels/";
        }

        /// <summary>
        /// The value must be exactly "True", as Boolean.ToString gives it, so "true" or a missing
        /// attribute reads as false.
        /// </summary>
        private bool GetAttributeAsBool(XmlReader xmlReader, string attributeName)
        {
            return xmlReader.GetAttribute(attributeName) == true.ToString();
        }

        /// <summary>
        /// Maps each character used in the room files to its tile type, texture offset and hitbox.
        /// </summary>
        private Dictionary<char, Tuple<TileType, Point, Rectangle>> CreateTileset(XmlReader xmlReader)
        {
            // Start parsing
            xmlReader.MoveToContent();
            // Verify that structure is correct
            if (xmlReader.LocalName != "Tileset")
                throw new Exception("The current element " + xmlReader.LocalName + "is not a Tileset element.");
            // Create the tileset
            Dictionary<char, Tuple<TileType, Point, Rectangle>> tileset = new Dictionary<char, Tuple<TileType, Point, Rectangle>>();
            if (!xmlReader.IsEmptyElement)
            {
                // The first Tile is found by a forward search, and every later one must be a
                // sibling for the loop to reach it.
                xmlReader.ReadToFollowing("Tile");
                // Load all tiles
                do
                {
                    // Parse attributes
                    char tileChar = char.Parse(xmlReader.GetAttribute("char"));
                    TileType type = (TileType)Enum.Parse(typeof(TileType), xmlReader.GetAttribute("type"));
                    Point textureOffset = new Point(int.Parse(xmlReader.GetAttribute("textureX")), int.Parse(xmlReader.GetAttribute("textureY")));
                    Tuple<TileType, Point, Rectangle> tuple;
                    // For hitbox attributes, the hitbox's W and H attributes must be specified for the hitbox to be created
                    string hitboxWAttribute, hitboxHAttribute, hitboxXAttribute, hitboxYAttribute;
                    // The non-short-circuit | evaluates both sides, so both variables are assigned
                    // before use. If only one of width or height is given, int.Parse receives null
                    // and throws.
                    if ((hitboxWAttribute = xmlReader.GetAttribute("hitboxW")) != null | (hitboxHAttribute = xmlReader.GetAttribute("hitboxH")) != null)
                    {
                        int hitboxW = int.Parse(hitboxWAttribute);
                        int hitboxH = int.Parse(hitboxHAttribute);
                        // If the hitbox's X and/or Y attribute are specified, load them, otherwise, set default to zero
                        if ((hitboxXAttribute = xmlReader.GetAttribute("hitboxX")) != null | (hitboxYAttribute = xmlReader.GetAttribute("hitboxY")) != null)
                        {
                            // A missing X or Y defaults to 0. For example, hitboxW=16, hitboxH=8,
                            // hitboxY=8 gives Rectangle(0, 8, 16, 8).
                            int hitboxX = hitboxXAttribute != null ? int.Parse(hitboxXAttribute) : 0;
                            int hitboxY = hitboxYAttribute != null ? int.Parse(hitboxYAttribute) : 0;
                            tuple = new Tuple<TileType, Point, Rectangle>(type, textureOffset,
                                new Rectangle(hitboxX, hitboxY, hitboxW, hitboxH));
                        }
                        else
                        {
                            tuple = new Tuple<TileType, Point, Rectangle>(type, textureOffset,
                                new Rectangle(0, 0, hitboxW, hitboxH));
                        }
                    }
                    else
                    {
                        // With no hitbox attributes, the hitbox covers the whole default tile.
                        tuple = new Tuple<TileType, Point, Rectangle>(type, textureOffset,
                            new Rectangle(0, 0, Tile.DEFAULT_WIDTH, Tile.DEFAULT_HEIGHT));
                    }
                    // A character defined twice makes Dictionary.Add throw.
                    tileset.Add(tileChar, tuple);
                } while (xmlReader.ReadToNextSibling("Tile"));
            }
            return tileset;
        }

        /// <summary>
        /// Reads each named Background and the BackgroundElements nested in it. Rooms look these up
        /// by name.
        /// </summary>
        private Dictionary<string, Background> CreateBackgrounds(XmlReader xmlReader)
        {
            // Start parsing
            xmlReader.MoveToContent();
            // Verify that structure is correct
            if (xmlReader.LocalName != "Backgrounds")
                throw new Exception("The current element " + xmlReader.LocalName + "is not a Backgrounds element.");
            // Fill the backgrounds dictionary
            Dictionary<string, Background> backgrounds = new Dictionary<string, Background>();
            if (!xmlReader.IsEmptyElement)
            {
                xmlReader.ReadToFollowing("Background");
                // Load all
                do
                {
                    Background background = new Background();
                    string name = xmlReader.GetAttribute("name");
                    // A repeated background name makes Dictionary.Add throw.
                    backgrounds.Add(name, background);
                    xmlReader.ReadToFollowing("BackgroundElement");
                    do
                    {
                        // Missing tileX or tileY attributes read as false through
                        // GetAttributeAsBool.
                        background.AddBackgroundElement(new BackgroundElement(background, xmlReader.GetAttribute("texture"),
                            new Vector2(float.Parse(xmlReader.GetAttribute("destX")), float.Parse(xmlReader.GetAttribute("destY"))),
                            GetAttributeAsBool(xmlReader, "tileX"), GetAttributeAsBool(xmlReader, "tileY"),
                            new Vector2(float.Parse(xmlReader.GetAttribute("speedX")), float.Parse(xmlReader.GetAttribute("speedY"))),
                            new Vector2(float.Parse(xmlReader.GetAttribute("scrollFactorX")), float.Parse(xmlReader.GetAttribute("scrollFactorY"))))
                        );
                    } while (xmlReader.ReadToNextSibling("BackgroundElement"));
                } while (xmlReader.ReadToNextSibling("Background"));
            }
            return backgrounds;
        }

        /// <summary>
        /// Returns the entity's class, its position shifted by the room offset, and extra
        /// constructor arguments, or null when none are needed.
        /// </summary>
        private Tuple<Type, Vector2, object[]> CreateEntityDetail(XmlReader xmlReader, Vector2 offset)
        {
            xmlReader.MoveToContent();
            if (xmlReader.LocalName != "Entity")
                throw new Exception("The current element " + xmlReader.LocalName + "is not a Entity element.");
            Tuple<Type, Vector2, object[]> tuple;
            string type = xmlReader.GetAttribute("type");
            Vector2 position = new Vector2(float.Parse(xmlReader.GetAttribute("x")), float.Parse(xmlReader.GetAttribute("y")));
            // Type names are compared case-sensitively against the "type" attribute.
            if (type == "Metool")
            {
                bool shouldRun = GetAttributeAsBool(xmlReader, "shouldRun");
                tuple = new Tuple<Type, Vector2, object[]>(typeof(Metool), position + offset, new object[] { shouldRun });
            }
            else if (type == "PipiGenerator")
            {
                int width = int.Parse(xmlReader.GetAttribute("width"));
                int height = int.Parse(xmlReader.GetAttribute("height"));
                // Area-based entities get a zero position, and their room-shifted location travels
                // inside the Rectangle argument instead.
                tuple = new Tuple<Type, Vector2, object[]>(typeof(PipiGenerator), Vector2.Zero,
                    new object[] { new Rectangle((int)(position.X + offset.X), (int)(position.Y + offset.Y), width, height) });
            }
            else if (type == "SmallHealth")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(SmallHealth), position + offset, null);
            }
            else if (type == "LargeHealth")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(LargeHealth), position + offset, null);
            }
            else if (type == "ExtraLife")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(ExtraLife), position + offset, null);
            }
            else if (type == "BigEvilKillingThing")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(BigEvilKillingThing), position + offset, null);
            }
            else if (type == "YellowDevil")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(YellowDevil), position + offset, null);
            }
            else if (type == "PitLurker")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(PitLurker), position + offset, null);
            }
            else if (type == "Tripropellan")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(Tripropellan), position + offset, null);
            }
            else if (type == "SniperJoe")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(SniperJoe), position + offset, null);
            }
            else if (type == "QuickManLaserGenerator")
            {
                int delay = int.Parse(xmlReader.GetAttribute("delay"));
                // The direction is parsed from its name into Entity.Direction and passed after the
                // delay, in that order.
                Entity.Direction direction = (Entity.Direction)Enum.Parse(typeof(Entity.Direction), xmlReader.GetAttribute("direction"));
                tuple = new Tuple<Type, Vector2, object[]>(typeof(QuickManLaserGenerator), position + offset, new object[] { delay, direction });
            }
            else if (type == "DarkArea")
            {
                int width = int.Parse(xmlReader.GetAttribute("width"));
                int height = int.Parse(xmlReader.GetAttribute("height"));
                tuple = new Tuple<Type, Vector2, object[]>(typeof(DarkArea), Vector2.Zero,
                    new object[] { new Rectangle((int)(position.X + offset.X), (int)(position.Y + offset.Y), width, height) });
            }
            else if (type == "Cake")
            {
                tuple = new Tuple<Type, Vector2, object[]>(typeof(Cake), position + offset, null);
            }
            else
            {
                // Any type not listed here stops the whole level load.
                throw new Exception("Specified entity type \"" + type + "\" does not exist.");
            }

            return tuple;
        }

        /// <summary>
        /// Returns true when any Difficulty child of this Entity names the current setting.
        /// </summary>
        private bool CheckDifficultySetting(XmlReader xmlReader, GameDifficulty gameDifficulty)
        {
            xmlReader.MoveToContent();
            if (xmlReader.LocalName != "Entity")
                throw new Exception("The current element " + xmlReader.LocalName + "is not a Entity element.");
            // The reader comes from ReadSubtree on one Entity, so the searches here cannot run
            // into the next entity's data.
            xmlReader.ReadToFollowing("Difficulties");
            if (!xmlReader.IsEmptyElement)
            {
                // The first match returns at once. If nothing matches, the entity is left out.
                while (xmlReader.ReadToFollowing("Difficulty"))
                {
                    GameDifficulty difficulty = (GameDifficulty)Enum.Parse(typeof(GameDifficulty),
                        xmlReader.GetAttribute("setting"));
                    if (difficulty == gameDifficulty)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the entity tuples of one Room, with XML coordinates made absolute by adding the
        /// room's offset.
        /// </summary>
        private List<Tuple<Type, Vector2, object[]>> CreateOriginalEntities(XmlReader xmlReader, Vector2 offset, GameDifficulty gameDifficulty)
        {
            // Start parsing
            xmlReader.MoveToContent();
            // Verify that structure is correct
            if (xmlReader.LocalName != "Room")
                throw new Exception("The current element " + xmlReader.LocalName + "is not a Room element.");
            // Fill the entities list
            List<Tuple<Type, Vector2, object[]>> entityDetailsList = new List<Tuple<Type, Vector2, object[]>>();
            if (!xmlReader.IsEmptyElement)
            {
                // Load all entities within the room
                while (xmlReader.ReadToFollowing("Entity"))
                {
                    Tuple<Type, Vector2, object[]> entityDetails = CreateEntityDetail(xmlReader, offset);
                    // An Entity with no child elements is kept on every difficulty; one with
                    // children is kept only if its Difficulties list names the current setting.
                    if (xmlReader.IsEmptyElement)
                    {
                        entityDetailsList.Add(entityDetails);
                    }
                    else
                    {
                        // Giving CheckDifficultySetting a subtree reader confines its search to
                        // this entity.
                        if (CheckDifficultySetting(xmlReader.ReadSubtree(), gameDifficulty))
                        {
                            entityDetailsList.Add(entityDetails);
                        }
                    }
                }
            }
            return entityDetailsList;
        }

        /// <summary>
        /// Each character in a room file is one tile cell, and each line is one row. For example,
        /// the third character of the second line lands at (2 × DEFAULT_WIDTH, 1 × DEFAULT_HEIGHT)
        /// plus the offset.
        /// </summary>
        private List<Tile> CreateTiles(string roomPath, Vector2 offset, Dictionary<char, Tuple<TileType, Point, Rectangle>> tileset)
        {
            List<Tile> tilesList = new List<Tile>();
            using StreamReader streamReader = new StreamReader(roomPath);
            string lineOfCharacters;
            Vector2 nextTilePosition = Vector2.Zero;
            
            // Keep reading lines from the room file until we reach the end
            while ((lineOfCharacters = streamReader.ReadLine()) != null)
            {
                char[] charArray = lineOfCharacters.ToCharArray();
                // Generate tiles for each character on that line
                foreach (char character in charArray)
                {
                    // If the tileset is missing the tile for the character in the room file, leave that space empty
                    if (tileset.Keys.Contains(character))
                    {
                        Tuple<TileType, Point, Rectangle> tuple = tileset[character];
                        switch (tuple.Item1)
                        {
                            case TileType.Solid:
                                tilesList.Add(new SolidTile(nextTilePosition + offset, tuple.Item2, tuple.Item3));
                                break;
                            case TileType.Background:
                                // Background tiles get only a texture offset; the tileset's hitbox
                                // is not passed on.
                                tilesList.Add(new BackgroundTile(nextTilePosition + offset, tuple.Item2));
                                break;
                            case TileType.Ice:
                                tilesList.Add(new IceTile(nextTilePosition + offset, tuple.Item2, tuple.Item3));
                                break;
                        }
                    }
                    // Advance for the character of the next tile
                    nextTilePosition.X += Tile.DEFAULT_WIDTH;
                }
                // Advance for the next row of tiles
                nextTilePosition.X = 0;
                // Rows always restart at X = 0, so every line lines up with the room's left edge
                // whatever the previous line's length.
                nextTilePosition.Y += Tile.DEFAULT_HEIGHT;
            }
            return tilesList;
        }

        /// <summary>
        /// Lays out rooms in file order. Each room's nextRoomLocation decides where the next one
        /// starts.
        /// </summary>
        private List<Room> CreateRooms(XmlReader xmlReader, Dictionary<string, Background> backgrounds, Dictionary<char, Tuple<TileType, Point, Rectangle>> tileset)
        {
            List<Room> roomsList = new List<Room>();

            Vector2 roomPosition = Vector2.Zero;
            int previousWidth = 0;
            int previousHeight = 0;
            // BottomRight placement is deferred, since it needs the next room's height; these hold
            // the earlier room's size until then.
            NextRoomLocation previousNextRoomLocation = NextRoomLocation.None;

            int roomNumber = 0;

            // Keep loading Rooms while rooms are present
            while (xmlReader.ReadToFollowing("Room"))
            {
                Room room;

                // Parse attributes
                string name = xmlReader.GetAttribute("name");
                int width = int.Parse(xmlReader.GetAttribute("width"));
                int height = int.Parse(xmlReader.GetAttribute("height"));
                // Adjust this room's position if the previous room requested this (the previous room was triggered to spawn this one)
                if (previousNextRoomLocation == NextRoomLocation.BottomRight)
                {
                    // This aligns the bottoms of both rooms. For example, a 512×480 room at (0, 0)
                    // followed by a room 960 high puts the new room at (512, -480), so both end at
                    // Y = 480.
                    roomPosition += new Vector2(previousWidth, previousHeight - height);
                    previousNextRoomLocation = NextRoomLocation.None;
                }
                // An unknown background name throws KeyNotFoundException.
                Background background = backgrounds[xmlReader.GetAttribute("background")];
                NextRoomLocation nextRoomLocation = (NextRoomLocation)Enum.Parse(typeof(NextRoomLocation),
                    xmlReader.GetAttribute("nextRoomLocation"));
                Vector2 checkpointLocation = Room.NO_CHECKPOINT;
                string checkpointXAttribute, checkpointYAttribute;
                // | again evaluates both lookups; giving only one coordinate passes null to
                // int.Parse and throws.
                if ((checkpointXAttribute = xmlReader.GetAttribute("checkpointX")) != null | (checkpointYAttribute = xmlReader.GetAttribute("checkpointY")) != null)
                {
                    checkpointLocation = new Vector2(int.Parse(checkpointXAttribute), int.Parse(checkpointYAttribute));
                }

                // The room's position is passed as the offset, so entity coordinates in the XML
                // are relative to the room.
                List<Tuple<Type, Vector2, object[]>> originalEntities = CreateOriginalEntities(xmlReader.ReadSubtree(),
                    roomPosition, _mainGame.GameDifficulty);

                // The tile file path is built from the same root and level directory that the
                // constructor checked.
                List<Tile> tilesList = CreateTiles(this.ContentPath() + _levelPath + name + RoomFileExtension, roomPosition, tileset);

                room = new Room(new Rectangle((int)roomPosition.X, (int)roomPosition.Y, width, height), background, tilesList,
                    originalEntities, nextRoomLocation, checkpointLocation);
                roomsList.Add(room);

                // Determine part of the next room to put at the location of this one
                switch (nextRoomLocation)
                {
                    // The next room starts at this room's right edge, at the same height.
                    case NextRoomLocation.TopRight:
                        roomPosition += new Vector2(width, 0);
                        break;
                    case NextRoomLocation.Down:
                        // This places the next room below, with its left edge one view width (512
                        // pixels) in from this room's right edge. For example, width 1024 and height
                        // 480 move the position by (512, 480).
                        roomPosition += new Vector2(width - Camera.ViewWidth, height);
                        break;
                    // Nothing moves yet; the shift is applied when the next Room element is read.
                    case NextRoomLocation.BottomRight:
                        previousWidth = width;
                        previousHeight = height;
                        previousNextRoomLocation = nextRoomLocation;
                        break;
                    // For any other value the position stays as it is, so the next room starts at
                    // this room's origin.
                    default:
                        break;
                }

                roomNumber++;
            }
            return roomsList;
        }

        /// <summary>
        /// Loads a level from the .xml file.
        /// </summary>
        public Level CreateLevel()
        {
            // These are declared outside try so that finally can close the reader.
            XmlTextReader xmlReader = null;
            Level level = null;
            try
            {
                // The reader only moves forward, so BackgroundMusic, Tileset, Backgrounds and
                // Rooms must appear in that order, or a later ReadToFollowing search will not find
                // its element.
                xmlReader = new XmlTextReader(this.ContentPath() + _levelPath + _xmlName);

                // Read the BackgroundMusic tag
                xmlReader.ReadToFollowing("BackgroundMusic");
                string musicName = xmlReader.GetAttribute("name");

                // Read the Tileset tag
                xmlReader.ReadToFollowing("Tileset");
                string tilesetFile = xmlReader.GetAttribute("texture");
                // Each helper gets a subtree reader, so its parsing stays inside that element.
                Dictionary<char, Tuple<TileType, Point, Rectangle>> tileset = CreateTileset(xmlReader.ReadSubtree());

                // Read the Backgrounds tag
                xmlReader.ReadToFollowing("Backgrounds");
                Dictionary<string, Background> backgrounds = CreateBackgrounds(xmlReader.ReadSubtree());

                // Read the Rooms tag
                xmlReader.ReadToFollowing("Rooms");
                // Rooms come last because they need the finished tileset and backgrounds.
                List<Room> roomList = CreateRooms(xmlReader.ReadSubtree(), backgrounds, tileset);

                // Finish
                List<Background> backgroundList = new List<Background>();
                foreach (Background background in backgrounds.Values)
                    backgroundList.Add(background);
                // The level gets a content-relative path with a backslash separator, unlike the
                // forward-slash file path used for reading.
                level = new Level(_mainGame, "Levels\\" + _levelPath, tilesetFile,
                    musicName, roomList, backgroundList);
            }
            finally
            {
                // The reader is closed whether the load finished or threw. On an exception the
                // error still propagates, and no level is returned.
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }

            return level;
        }
    }
}
