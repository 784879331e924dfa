using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace MegaManRipoff.MainGameClasses
{
  class PipiEgg : Enemy // a class that represents the egg a generator generates
  {
    private static Texture2D _texture;
    private static int _maxHealth;
    private static int _damage;

    private Animation _animation;

    #region Egg Spawning

    private static int _numberOfBabies;

    #endregion

    #region Random Number Generation

    private Random _random; // a random number generator

    #endregion

    #region Properties

    public override int Damage { get { return _damage; } }
    public override Rectangle Hitbox { get { return new Rectangle((int)_position.X - 17, (int)_position.Y - 16, 32, 31); } }

    #endregion

    #region Intialize, Load Content, Initialize Animations

    public PipiEgg(Room room, Vector2 position, Direction direction)
      : base(room, position)
    {
      _direction = direction; // set direction

      _health = _maxHealth; // set health

      _random = new Random(); // initialize random number generator
    }

    /// <summary>
    /// Must run before any egg hatches, because the baby count, health and damage are static and
    /// shared.
    /// </summary>
    public static void Initialise(GameDifficulty gameDifficulty)
    {
      #region Number of Babies

      switch (gameDifficulty)
      {
        case GameDifficulty.Easy:
          _numberOfBabies = 3;

          break;
        case GameDifficulty.Normal:
        // An unknown difficulty falls through to the Normal count of 4.
        default:
          _numberOfBabies = 4;

          break;
        case GameDifficulty.Hard:
          _numberOfBabies = 5;

          break;
      }

      #endregion

      // set health, damage
      _maxHealth = 2;
      _damage = 5;
    }

    protected override void InitialiseAnimations()
    {
      _animation = new Animation(new Tuple<Rectangle, Vector2, int>(new Rectangle(0, 0, 32, 32), new Vector2(-17, -14), 0), 0);
    }

    public static void LoadContent(ContentManager content)
    {
      _texture = content.Load<Texture2D>("Images\\PipiEgg");
    }

    #endregion

    private void MakeBabies() // make the babies that come out of the egg
    {
      for (int i = 1; i <= _numberOfBabies; i++) // make the babies that come out of the egg
      {
        // Angles between 200 and 340 degrees point upward and outward, so the babies burst up from
        // the egg.
        int direction = _random.Next(200, 340);

        // Each baby gets a random speed between 0 and 4 and a random delay value between 0 and 29.
        _room.Add(new PipiBaby(_room, new Vector2(Hitbox.Center.X, Hitbox.Center.Y), EntityHelper.RadialToVector((float)_random.NextDouble() * 4, direction), _random.Next(0, 30)));
      }

      _room.Add(new ExplosionEffect(_room, new Vector2(Hitbox.Center.X, Hitbox.Center.Y))); // explode

      // The two halves start at the hitbox's left edge and its centre, so together they cover its
      // width.
      _room.Add(new Eggshell(_room, new Vector2(Hitbox.Left, Hitbox.Top), Eggshell.Half.Left)); // make the eggshell
      _room.Add(new Eggshell(_room, new Vector2(Hitbox.Center.X, Hitbox.Top), Eggshell.Half.Right)); // make the 2nd half of the eggshell

      // The egg is only queued for removal, so the room removes it after this update ends.
      _room.Remove(this); // remove the egg
    }

    public override void Update(GameTime gameTime)
    {
      // let the egg fall
      _speed = EntityHelper.InduceGravity(_speed);
      // The egg moves by its full speed with no pixel collision, so it can sink into the ground
      // before it hatches.
      _position += _speed;

      // if the egg has touched the ground, spawn the babies
      if (EntityHelper.CheckForSolidTiles(_room, Hitbox) != null)
        MakeBabies();

      base.Update(gameTime);
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      // While the invincibility timer counts, the egg is drawn on two frames and hidden on two.
      if (((_invincibiltyTimer / 2) % 2) == 0)
      {
        SpriteEffects spriteEffect;

        // set the sprite effect based on the direction it is facing (mirror the sprite if the sprite is facing left)
        if (_direction == Direction.Left)
          spriteEffect = SpriteEffects.None;
        else
          spriteEffect = SpriteEffects.FlipHorizontally;

        Rectangle source = _animation.CurrentFrame.Item1;
        Vector2 offset = _animation.CurrentFrame.Item2;

        spriteBatch.Draw(_texture, _position + offset, source, Color.White, 0, Vector2.Zero, 1f, spriteEffect, 0f);
      }
    }
  }
}
