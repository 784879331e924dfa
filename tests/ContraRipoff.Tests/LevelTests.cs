/*
 * Tests Level's movement and collision by driving it the way the game does: Initialise, then one
 * Update per frame, with keyboard keys set through reflection. StartLevel builds Level1 at a start
 * point and runs 60 frames with no keys, so the player has landed before each test acts. Run
 * returns the smallest Y reached, which is the highest point because Y grows downward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ContraRipoff.Tests
{
    /// <summary>
    /// Drives 001's Level as Game1 does: Initialise, then one Update a frame, with the keys held
    /// through MonoGame's internal Keyboard.SetKeys.
    /// </summary>
    public class LevelTests
    {
        static void Hold(params Keys[] keys)
        {
            // SetKeys is non-public and static, so it is found by reflection and invoked with a
            // null target.
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        static Level StartLevel(Vector2 start)
        {
            Level level = new Level(start, "Level1");
            level.Initialise();
            Hold();
            Run(level, 60);
            return level;
        }

        /// <summary>
        /// Updates the level for the given frames and returns the highest point the player reached.
        /// </summary>
        static float Run(Level level, int frames)
        {
            // Starting from the current Y means zero frames returns the player's present height.
            float top = level.PlayerOne.Position.Y;
            for (int i = 0; i < frames; i++)
            {
                level.Update(new GameTime());
                top = Math.Min(top, level.PlayerOne.Position.Y);
            }
            return top;
        }

        [Fact]
        public void PlayerFallsOntoTheRowBelowAndStands()
        {
            Level level = StartLevel(new Vector2(100, 100));
            // The Metool joins the entity list once, at its full health.
            Metool metool = (Metool)Assert.Single(level.EntityList);
            Assert.Equal(1, metool.Health);

            Assert.Equal(200, level.PlayerOne.Hitbox.Bottom);
            Run(level, 30);
            // With Hitbox.Bottom at 200, a Position.Y of 171 puts the hitbox bottom 29 pixels
            // below the position.
            Assert.Equal(171, level.PlayerOne.Position.Y);

            // Running right while falling past the row's left corner lands on the row, not in it.
            level = new Level(new Vector2(50, 151), "Level1");
            level.Initialise();
            Hold(Keys.Right);
            for (int i = 0; i < 40; i++)
            {
                level.Update(new GameTime());
                // The check runs every frame, not only at the end, so a single frame where the
                // player sinks into a tile's side fails the test.
                Assert.DoesNotContain(level.TileList, tile => tile.Hitbox.Intersects(level.PlayerOne.Hitbox));
            }
            Assert.Equal(200, level.PlayerOne.Hitbox.Bottom);
        }

        [Fact]
        public void ArrowsRunThePlayerAndFrictionStopsHim()
        {
            Level level = StartLevel(new Vector2(200, 100));

            Hold(Keys.Right);
            Run(level, 20);
            Assert.True(level.PlayerOne.Position.X > 250);

            Hold();
            Run(level, 20);
            // Speed.X must reach exactly zero; the next 10 frames then confirm the position no
            // longer drifts.
            Assert.Equal(0, level.PlayerOne.Speed.X);
            float stopped = level.PlayerOne.Position.X;
            Run(level, 10);
            Assert.Equal(stopped, level.PlayerOne.Position.X);

            Hold(Keys.Left);
            Run(level, 20);
            Assert.True(level.PlayerOne.Position.X < stopped - 50);
        }

        [Fact]
        public void SpaceJumpsAndLetGoEarlyGivesALowerJump()
        {
            Level level = StartLevel(new Vector2(200, 100));
            float ground = level.PlayerOne.Position.Y;

            Hold(Keys.Space);
            float fullTop = Run(level, 60);
            Assert.True(fullTop < ground - 64);
            Assert.Equal(ground, level.PlayerOne.Position.Y);

            // One frame with no keys comes between the two jumps, so Space goes down afresh.
            Hold();
            Run(level, 1);
            Hold(Keys.Space);
            float shortTop = Run(level, 3);
            Hold();
            // The short jump keeps rising after Space is let go, so its peak is the lower Y over
            // both runs.
            shortTop = Math.Min(shortTop, Run(level, 60));
            Assert.True(shortTop < ground);
            Assert.True(shortTop > fullTop + 32);
            Assert.Equal(ground, level.PlayerOne.Position.Y);
        }

        [Fact]
        public void TheStepBetweenTheLowerRowsStopsARun()
        {
            Level level = StartLevel(new Vector2(600, 230));
            Assert.Equal(296, level.PlayerOne.Hitbox.Bottom);

            Hold(Keys.Left);
            Run(level, 120);
            // The run ends with the left edge at 416, against the step, while the bottom stays on
            // the row at 296.
            Assert.Equal(416, level.PlayerOne.Hitbox.Left);
            Assert.Equal(296, level.PlayerOne.Hitbox.Bottom);
        }
    }
}
