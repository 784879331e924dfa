using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.Diagnostics;

namespace MegaManRipoff.MainGameClasses
{
  class Room // a class that represents a playing area in the game
  {
    /// <summary>
    /// A far off-screen position used to mean that the room has no checkpoint.
    /// </summary>
    public static readonly Vector2 NO_CHECKPOINT = new Vector2(-1000, -1000);

    Player _playerOne; // a reference to the player

    Vector2 _checkpoint; // the position of the checkpoint in the room

    GameCamera _gameCamera; // the gameplay camera
    HeadsUpDisplay _headsUpDisplay; // the heads up display

    Rectangle _area; // the playing area

    /// <summary>
    /// Each entry is the entity type, its position and extra constructor arguments, kept so the
    /// room can be rebuilt each time it is initialised.
    /// </summary>
    List<Tuple<Type, Vector2, object[]>> _originalEntities;
    List<Entity> _entities; // entities in the room
    List<Bullet> _bullets; // bullets in the room
    List<SpecialEffect> _specialEffects; // special effects in the room

    List<Tile> _tiles; // a reference to the tiles in the room

    /// <summary>
    /// Adds and removals are queued here and applied after the update loops, because changing a
    /// list while foreach walks it throws.
    /// </summary>
    List<Tuple<object, CatchUpAction>> _catchUpList;

    NextRoomLocation _nextRoomLocation;

    Background _background; // the background in the room

    public Player PlayerOne { get { return _playerOne; } }
    public Vector2 Checkpoint { get { return _checkpoint; }}

    public GameCamera Camera { get { return _gameCamera; } }
    public HeadsUpDisplay HeadsUpDisplay { get { return _headsUpDisplay; } }

    public Rectangle Area { get { return _area; } }
    public List<Entity> Entities { get { return _entities; } }
    public List<Bullet> Bullets { get { return _bullets; } }
    public List<SpecialEffect> SpecialEffects { get { return _specialEffects; } }
    public List<Tile> Tiles { get { return _tiles; } }
    public NextRoomLocation NextRoomLocation { get { return _nextRoomLocation; } }

    public Room(Rectangle area, Background background, List<Tile> tiles, List<Tuple<Type, Vector2, object[]>> originalEntities, NextRoomLocation nextRoomLocation, Vector2 checkpoint)
    {
      _area = area;

      _background = background;
      _background.AssignRoom(this); // assign the room to the background object

      _tiles = tiles;

      _originalEntities = originalEntities;

      _nextRoomLocation = nextRoomLocation;

      _checkpoint = checkpoint;

      _entities = new List<Entity>();
      _bullets = new List<Bullet>();
      _specialEffects = new List<SpecialEffect>();

      _catchUpList = new List<Tuple<object, CatchUpAction>>();
    }

    #region Add and Remove

    public void Add(Entity entity) // add a new entity to the room
    {
      Add(entity as object);
    }

    public void Add(Bullet bullet) // add a new bullet to the room
    {
      Add(bullet as object);
    }

    public void Add(SpecialEffect specialEffect) // add a new special effect to the room
    {
      Add(specialEffect as object);
    }

    /// <summary>
    /// The typed overloads funnel into here so only entities, bullets and special effects can be
    /// queued.
    /// </summary>
    private void Add(object obj)
    {
      _catchUpList.Add(new Tuple<object, CatchUpAction>(obj, CatchUpAction.Add));
    }

    public void Remove(Entity entity) // remove an existing entity from the room
    {
      Remove(entity as object);
    }

    public void Remove(Bullet bullet) // remove an existing bullet from the room
    {
      Remove(bullet as object);
    }

    public void Remove(SpecialEffect specialEffect) // remove an existing special effect from the room
    {
      Remove(specialEffect as object);
    }

    private void Remove(object obj)
    {
      _catchUpList.Add(new Tuple<object, CatchUpAction>(obj, CatchUpAction.Remove));
    }

    private void CatchUp() // add or remove objects from lists
    {
      if (_catchUpList.Count != 0)
      {
        // Entries are applied in the order they were queued, so an add followed by a remove of the
        // same object leaves it out.
        foreach (Tuple<object, CatchUpAction> entry in _catchUpList)
        {
          if (entry.Item1 is Entity)
          {
            if (entry.Item2 == CatchUpAction.Add)
              _entities.Add(entry.Item1 as Entity);
            else
              _entities.Remove(entry.Item1 as Entity);
          }
          else if (entry.Item1 is Bullet)
          {
            if (entry.Item2 == CatchUpAction.Add)
              _bullets.Add(entry.Item1 as Bullet);
            else
              _bullets.Remove(entry.Item1 as Bullet);
          }
          else if (entry.Item1 is SpecialEffect)
          {
            if (entry.Item2 == CatchUpAction.Add)
              _specialEffects.Add(entry.Item1 as SpecialEffect);
            else
              _specialEffects.Remove(entry.Item1 as SpecialEffect);
          }
          else
            throw new InvalidOperationException("Unknown object \"" + entry.Item1 + "\" in catch up list.");
        }

        _catchUpList.Clear();
      }
    }

    #endregion

    private void Populate() // create instances of entities that are in the original entity list
    {
      // Clearing first means every call rebuilds the entities from the original list, so defeated
      // enemies come back.
      _entities.Clear();

      // create instances of entities that were stored from the room converter
      foreach (Tuple<Type, Vector2, object[]> entity in _originalEntities)
      {
        // Each type reads its extra arguments by position from the object array, so those arrays
        // must match these casts or the cast throws.
        if (entity.Item1 == typeof(Metool))
        {
          _entities.Add(new Metool(this, entity.Item2, (bool)entity.Item3[0]));
        }
        else if (entity.Item1 == typeof(PipiGenerator))
        {
          Rectangle spawningArea = (Rectangle)entity.Item3[0];
          _entities.Add(new PipiGenerator(this, spawningArea));
        }
        else if (entity.Item1 == typeof(SmallHealth))
        {
          _entities.Add(new SmallHealth(this, entity.Item2, false, Vector2.Zero));
        }
        else if (entity.Item1 == typeof(LargeHealth))
        {
          _entities.Add(new LargeHealth(this, entity.Item2, false, Vector2.Zero));
        }
        else if (entity.Item1 == typeof(ExtraLife))
        {
          _entities.Add(new ExtraLife(this, entity.Item2, false, Vector2.Zero));
        }
        else if (entity.Item1 == typeof(BigEvilKillingThing))
        {
          _entities.Add(new BigEvilKillingThing(this, entity.Item2));
        }
        else if (entity.Item1 == typeof(YellowDevil))
        {
          _entities.Add(new YellowDevil(this, entity.Item2));
        }
        else if (entity.Item1 == typeof(PitLurker))
        {
          _entities.Add(new PitLurker(this, entity.Item2));
        }
        else if (entity.Item1 == typeof(Tripropellan))
        {
          _entities.Add(new Tripropellan(this, entity.Item2));
        }
        else if (entity.Item1 == typeof(SniperJoe))
        {
          _entities.Add(new SniperJoe(this, entity.Item2));
        }
        else if (entity.Item1 == typeof(QuickManLaserGenerator))
        {
          int initialTimer = (int)entity.Item3[0];
          Entity.Direction direction = (Entity.Direction)entity.Item3[1];

          _entities.Add(new QuickManLaserGenerator(this, entity.Item2, initialTimer, direction));
        }
        else if (entity.Item1 == typeof(DarkArea))
        {
          Rectangle area = (Rectangle)entity.Item3[0];

          _entities.Add(new DarkArea(this, area));
        }
        else if (entity.Item1 == typeof(Cake))
          _entities.Add(new Cake(this, entity.Item2));
        else 
          throw new Exception("Unknown entity type \"" + entity.Item1 + "\" in " + this + " original entity list.");

        Debug.WriteLine("found " + entity.Item1 + entity.Item2);
      }
    }

    public void Initialise(Player playerOne, GameCamera gameCamera, HeadsUpDisplay headsUpDisplay) // set references to the player, gameplay camera and heads up display
    {
      _playerOne = playerOne;

      _gameCamera = gameCamera;
      _headsUpDisplay = headsUpDisplay;

      // Entities are rebuilt while bullets and effects from a previous visit are thrown away.
      Populate(); // create instances of entities that are in the original entity list

      _bullets.Clear();
      _specialEffects.Clear();
    }

    #region Update

    public void Update(GameTime gameTime)
    {
      _background.Update(gameTime); // update the background

      // update entities, bullets and special effects
      foreach (Entity entity in _entities) entity.Update(gameTime);
      foreach (Bullet bullet in _bullets) bullet.Update(gameTime);
      foreach (SpecialEffect specialEffect in _specialEffects) specialEffect.Update(gameTime);

      // Queued changes are applied only after all three lists have been walked, so objects added
      // this update first run next update.
      CatchUp(); // add and remove bullets and entities from their respective lists
    }

    #endregion

    #region Draw

    public void Draw(SpriteBatch spriteBatch)
    {
      // Draw order sets what appears on top when layer depths are equal: tiles, then bullets,
      // entities and effects.
      foreach (Tile tile in _tiles) tile.Draw(spriteBatch);
      foreach (Bullet bullet in _bullets) bullet.Draw(spriteBatch);
      foreach (Entity entity in _entities) entity.Draw(spriteBatch);
      foreach (SpecialEffect specialEffect in _specialEffects) specialEffect.Draw(spriteBatch);
    }

    #endregion

    private enum CatchUpAction
    {
      Add,
      Remove
    }
  }
}
