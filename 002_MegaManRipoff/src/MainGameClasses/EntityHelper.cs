using System;
using System.Linq;
using Microsoft.Xna.Framework;
using MegaManRipoff.MainGameClasses;

namespace MegaManRipoff.MainGameClasses
{
  static class EntityHelper // a class that contains physics used by entities
  {
    public static float PointDistance(Point point1, Point point2) // gets the distance between two points 
    {
      return (float)Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
    }

    public static float Direction(Vector2 vector1, Vector2 vector2) // gets the angle from one vector to another
    {
      return (float)Math.Atan2(vector2.Y - vector1.Y, vector2.X - vector1.X);
    }

    public static float Direction(Point point1, Point point2) // gets the angle from one point to another
    {
      Vector2 vector1 = new Vector2(point1.X, point1.Y);
      Vector2 vector2 = new Vector2(point2.X, point2.Y);

      return Direction(vector1, vector2);
    }

    public static void MegaManExplosion(Room room, Vector2 position) // create death effects
    {
      // Eight directions 45 degrees apart, each with a fast and a slow particle, give sixteen
      // effects in two rings.
      for (int direction = 0; direction < 360; direction += 45)
      {
        room.Add(new PlayerDeathEffect(room, position, RadialToVector(2, MathHelper.ToRadians(direction))));
        room.Add(new PlayerDeathEffect(room, position, RadialToVector(1, MathHelper.ToRadians(direction))));
      }
    }

    #region Vectors and Radians

    public static Vector2 RadialToVector(float speed, float direction) // convert from radial to vector
    {
      // Direction is in radians with Y growing downward, so angles between 180 and 360 degrees
      // point upward.
      return new Vector2(speed * (float)Math.Cos(direction), speed * (float)Math.Sin(direction));
    }

    public static Vector2 RadialToVector(float speed, int direction) // convert from radial to vector
    {
      return RadialToVector(speed, MathHelper.ToRadians(direction));
    }

    #endregion

    #region Collision and Physics

    /// <summary>
    /// Checks for collision with the room's TileMap.
    /// </summary>
    /// <param name="room">The room.</param>
    /// <returns>The first tile that collided with the player.</returns>
    public static Tile CheckForSolidTiles(Room room, Rectangle hitbox)
    {
      // Only the first solid tile found is returned, in list order, even if several overlap.
      foreach (Tile tile in room.Tiles)
      {
        if (tile.IsSolid && hitbox.Intersects(tile.Hitbox))
        {
          return tile;
        }
      }

      return null;
    }

    public static Vector2 InduceFriction(Vector2 speed, float friction)
    {
      // Friction shrinks the horizontal speed toward zero without changing its sign; a speed of -2
      // with friction 0.7 becomes -1.3, and 0.5 becomes 0.
      return new Vector2(Math.Sign(speed.X) * Math.Max((Math.Abs(speed.X) - friction), 0), speed.Y);
    }

    public static Tile HorizontalCollision(Room room, Rectangle hitbox, ref Vector2 position, ref Vector2 speed)
    {
      // check for pixel by pixel collisions 
      for (int i = 1; i < Math.Floor(Math.Abs(speed.X)); i++)
      {
        foreach (Tile tile in room.Tiles)
        {
          if (tile.IsSolid && (hitbox.Top < tile.Hitbox.Bottom && hitbox.Bottom > tile.Hitbox.Top))
          {
            // A tile counts only if the hitbox moved i pixels would cross that tile's near edge,
            // so tiles already overlapped are ignored.
            if ((speed.X < 0 && hitbox.Left - i < tile.Hitbox.Right && hitbox.Right - i > tile.Hitbox.Right) ||
              (speed.X > 0 && hitbox.Right + i > tile.Hitbox.Left && hitbox.Left + i < tile.Hitbox.Left))
            {
              speed.X = 0; // stop the player

              return tile;
            }
          }
        }

        // The position moves one pixel per free step, while the hitbox tested stays where it was
        // at the start.
        position.X += Math.Sign(speed.X); // move the position closer to the wall (pixel by pixel)
      }

      return null;
    }

    public static Vector2 InduceGravity(Vector2 speed)
    {
      // Gravity adds 0.6 to the downward speed every update, with no speed limit.
      return new Vector2(speed.X, speed.Y + Level.GRAVITY);
    }

    public static Tile VerticalCollision(Room room, Rectangle hitbox, ref Vector2 position, ref Vector2 speed, ref bool floor)
    {
      // check for pixel by pixel collisions 
      for (int i = 1; i < Math.Floor(Math.Abs(speed.Y)); i++)
      {
        foreach (Tile tile in room.Tiles)
        {
          if (tile.IsSolid && (hitbox.Left < tile.Hitbox.Right && hitbox.Right > tile.Hitbox.Left))
          {
            if ((speed.Y < 0 && hitbox.Top - i < tile.Hitbox.Bottom && hitbox.Bottom - i > tile.Hitbox.Bottom) ||
              (speed.Y > 0 && hitbox.Bottom + i > tile.Hitbox.Top && hitbox.Top + i < tile.Hitbox.Top))
            {
              // Only a downward hit sets floor; an upward hit against a ceiling leaves it
              // unchanged.
              if (speed.Y > 0)
              {
                floor = true;
              }

              speed.Y = 0; // stop the player

              return tile;
            }
          }
        }

        position.Y += Math.Sign(speed.Y); // move the position closer to the wall (pixel by pixel)

        // Each free step clears floor, so it is true only when a downward hit happens after the
        // last free step.
        floor = false;
      }

      return null;
    }

    public static Tile VerticalCollision(Room room, Rectangle hitbox, ref Vector2 position, ref Vector2 speed)
    {
      bool floor = false;

      return VerticalCollision(room, hitbox, ref position, ref speed, ref floor);
    }

    #endregion

    #region Jumps

    public static float JumpVelocity(Vector2 vector1, Vector2 vector2) // work out the velocity required to jump from vector1 to vector2
    {
      // if the second vector is above the first, there's no point trying to calculate, because the jump will fail or go too high
      if (vector1.Y < vector2.Y)
        return 0;
      else // calculate how much velocity it would need to make the jump
      {
        float height = vector1.Y - vector2.Y; // the height between the two

        // From v squared = 2gh with gravity 0.6, 2 times 0.6 gives 1.2; a height of 120 gives a
        // speed of -12.
        float velocity = 1.2f * height;

        return -(float)Math.Sqrt(Math.Abs(velocity));
      }
    }

    #endregion
  }
}
