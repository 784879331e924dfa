/*
 * Drives the player through the Start room by holding keys on the shared fixture and stepping
 * frames. After each step it checks the Player's state, position, speed, hitbox and health, and
 * the room's bullets and entities. Every test begins with StartLevel, which also confirms the
 * spawn point (64, 185) that the position figures below count from. Tests that need something the
 * room lacks add it themselves: ceiling tiles, an enemy, pickups, or a moved player. Dispose lets
 * go of every key before the next test runs on the same game.
 */
using System;
using System.Collections.Generic;
using MegaManRipoff.MainGameClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static MegaManRipoff.Tests.GameFixture;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// The player's jobs, played through the real Level1 Start room as Level builds it: running,
    /// jumping, sliding, shooting, getting hurt, the pickups and ice.
    /// </summary>
    [Collection("Game")]
    public class PlayerTests : IDisposable
    {
        private readonly GameFixture _fixture;

        /// <summary>
        /// xUnit passes in the one fixture shared by the "Game" collection, so every test here runs
        /// against the same game, one test at a time.
        /// </summary>
        public PlayerTests(GameFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            // Holding no keys at the end stops a key held by a finished or failed test from
            // carrying over into the next one.
            GameFixture.Hold();
        }

        private Level StartLevel()
        {
            Level level = _fixture.StartEmptyRoom(GameDifficulty.Normal);
            // The spawn point is checked first, since the ranges and comparisons in every test are
            // measured from x = 64 and y = 185.
            Assert.Equal(new Vector2(64, 185), level.PlayerOne.Position);
            return level;
        }

        [Fact]
        public void RunsWithTheArrowsAndStopsByFriction()
        {
            Player player = StartLevel().PlayerOne;

            GameFixture.Hold(Keys.Right);
            _fixture.Frames(20);
            Assert.Equal(Player.State.Running, player.CurrentState);
            // Twenty frames of running must have moved the player between 30 and 80 pixels, so x
            // lands in 94 to 144.
            Assert.InRange(player.Position.X, 64 + 30, 64 + 80);

            GameFixture.Hold();
            _fixture.Frames(5);
            Assert.Equal(Player.State.Standing, player.CurrentState);
            // Five frames after letting go, the speed must already be exactly zero, not merely
            // small.
            Assert.Equal(0, player.Speed.X);

            float x = player.Position.X;
            GameFixture.Hold(Keys.Left);
            _fixture.Frames(10);
            Assert.Equal(Entity.Direction.Left, player.CurrentDirection);
            Assert.True(player.Position.X < x);
        }

        [Fact]
        public void JumpsHighWhileJumpIsHeldAndHopsWhenItIsLetGoEarly()
        {
            Player player = StartLevel().PlayerOne;

            GameFixture.Hold(Keys.Z);
            // Two frames of Jump are enough to leave the ground.
            _fixture.Frames(2);
            Assert.Equal(Player.State.Jumping, player.CurrentState);
            // The first jump keeps Z held for the 60 frames JumpTop watches, then must be back on
            // the floor at y = 185.
            float top = JumpTop(player, 60);
            Assert.Equal(185, player.Position.Y);
            Assert.Equal(Player.State.Standing, player.CurrentState);

            // A tap: Jump is held for a single frame and let go before JumpTop starts watching.
            GameFixture.Hold(Keys.Z);
            _fixture.Frames(1);
            GameFixture.Hold();
            float hopTop = JumpTop(player, 30);

            // Y grows downward, so the rise is 185 minus the smallest y. A held jump must rise
            // over 60 pixels, and a tap must rise under 30 but above zero.
            Assert.True(185 - top > 60, "a held jump rose " + (185 - top));
            Assert.True(185 - hopTop < 30 && hopTop < 185, "a tapped jump rose " + (185 - hopTop));
        }

        /// <summary>
        /// Steps the given number of frames one at a time, keeping the smallest y seen, which is
        /// the peak. It then lets go of all keys and waits 10 frames, so the player has come down
        /// before the test goes on.
        /// </summary>
        private float JumpTop(Player player, int frames)
        {
            float top = player.Position.Y;
            for (int i = 0; i < frames; i++)
            {
                _fixture.Frames(1);
                top = Math.Min(top, player.Position.Y);
            }
            GameFixture.Hold();
            _fixture.Frames(10);
            return top;
        }

        [Fact]
        public void SlidesLowAndFastWithDownAndJumpAndCannotShootMeanwhile()
        {
            Level level = StartLevel();
            Player player = level.PlayerOne;

            // Down and Jump together for one frame start a slide, checked at 5 pixels a frame with
            // a 16-pixel hitbox.
            GameFixture.Hold(Keys.Down, Keys.Z);
            _fixture.Frames(1);
            GameFixture.Hold();
            Assert.Equal(Player.State.Sliding, player.CurrentState);
            Assert.Equal(5, player.Speed.X);
            Assert.Equal(16, player.Hitbox.Height);

            // A shot pressed mid-slide must put no bullet into the room.
            _fixture.Press(Keys.X);
            Assert.Empty(level.ActiveRooms[0].Bullets);

            _fixture.Frames(25);
            Assert.Equal(Player.State.Standing, player.CurrentState);
            // After 25 more frames the slide has ended, having carried the player 80 to 120
            // pixels, to x = 144 to 184.
            Assert.InRange(player.Position.X, 64 + 80, 64 + 120);
        }

        /// <summary>
        /// No shipped room has a ceiling low enough (the Start room's '-' ledge is 80 pixels above
        /// its floor), so a row of solid tiles, as LevelLoader makes them for '#', is laid one cell
        /// above the Start room's floor from x = 96 to 224: a 32-pixel gap, which the 16-pixel
        /// slide hitbox fits and the 36-pixel standing one does not.
        /// </summary>
        [Fact]
        public void KeepsSlidingUnderALowCeilingAndCannotJumpThere()
        {
            Level level = StartLevel();
            Player player = level.PlayerOne;
            List<Tile> ceiling = new List<Tile>();
            // x takes 96, 128, 160 and 192: four 32-pixel tiles whose bottoms lie at y = 192.
            for (int x = 96; x < 224; x += 32)
                ceiling.Add(new SolidTile(new Vector2(x, 160), Point.Zero, new Rectangle(0, 0, 32, 32)));
            level.ActiveRooms[0].Tiles.AddRange(ceiling);

            GameFixture.Hold(Keys.Down, Keys.Z);
            _fixture.Frames(1);
            GameFixture.Hold();
            // Thirty frames is longer than an open slide lasts in the test above, so still sliding
            // here means the ceiling keeps him low.
            _fixture.Frames(30);
            Assert.Equal(Player.State.Sliding, player.CurrentState);

            // Pressing Jump under the ceiling must not turn the slide into a jump.
            _fixture.Press(Keys.Z);
            Assert.Equal(Player.State.Sliding, player.CurrentState);

            // Steps at most 30 frames until the slide ends. That must happen only once he is clear
            // of the tiles, so no ceiling tile may overlap his standing hitbox.
            for (int i = 0; i < 30 && player.CurrentState == Player.State.Sliding; i++)
                _fixture.Frames(1);
            Assert.Equal(Player.State.Standing, player.CurrentState);
            Assert.DoesNotContain(ceiling, tile => tile.Hitbox.Intersects(player.Hitbox));
        }

        [Fact]
        public void ShootsThreeBulletsAtMostUntilOneLeaves()
        {
            Level level = StartLevel();
            Room room = level.ActiveRooms[0];

            // Facing left at the room's left edge, the bullets leave the view quickly.
            GameFixture.Hold(Keys.Left);
            _fixture.Frames(1);
            // Five presses in a row, but at most three bullets may be in the room at once.
            for (int i = 0; i < 5; i++)
                _fixture.Press(Keys.X);
            Assert.Equal(3, room.Bullets.Count);
            Assert.All(room.Bullets, bullet => Assert.Same(level.PlayerOne, bullet.BulletOwner));
            // All three bullets are left of the spawn x, fired in the facing direction.
            Assert.All(room.Bullets, bullet => Assert.True(bullet.Position.X < 64));

            // After 20 frames every bullet has left the room's list, which frees the limit: one
            // more press gives exactly one bullet.
            _fixture.Frames(20);
            Assert.Empty(room.Bullets);
            _fixture.Press(Keys.X);
            Assert.Single(room.Bullets);
        }

        /// <summary>
        /// A SniperJoe is set on the player: it does not fire for its first 90 updates, and this
        /// test is over by then.
        /// </summary>
        [Fact]
        public void IsHurtAndKnockedBackThenFlashesWhileInvincible()
        {
            Level level = StartLevel();
            Player player = level.PlayerOne;
            // Placed at (68, 200), a few pixels from the spawn point, the enemy overlaps the
            // player from the first frame.
            SniperJoe joe = new SniperJoe(level.ActiveRooms[0], new Vector2(68, 200));
            level.ActiveRooms[0].Add(joe);

            _fixture.Frames(1);
            Assert.Equal(Player.State.Hurt, player.CurrentState);
            // Health starts at 28 here, so one touch leaves 28 minus the enemy's Damage.
            Assert.Equal(28 - joe.Damage, player.Health);
            // Negative X and Y speed means he is pushed left, away from the enemy, and upward.
            Assert.True(player.Speed.X < 0 && player.Speed.Y < 0, "knocked back up and away: " + player.Speed);

            _fixture.Frames(30);
            Assert.NotEqual(Player.State.Hurt, player.CurrentState);
            Assert.True(player.Position.X < 64);
            // The private field is read by its exact name through the fixture. A timer above zero
            // 31 frames in shows invincibility lasting past the hurt state.
            Assert.True((int)Get(player, "_invincibiltyTimer") > 0);

            // Back on the enemy: no harm while flashing, hurt again once the flashing is over.
            player.Position = new Vector2(64, 185);
            // Ten frames back on the enemy cost nothing; 55 more, 96 frames into the test, and he
            // is hurt a second time.
            _fixture.Frames(10);
            Assert.Equal(28 - joe.Damage, player.Health);
            _fixture.Frames(55);
            Assert.Equal(Player.State.Hurt, player.CurrentState);
            Assert.Equal(28 - 2 * joe.Damage, player.Health);
        }

        [Fact]
        public void SmallHealthHealsStepByStepWhileTheLevelPauses()
        {
            Level level = StartLevel();
            Player player = level.PlayerOne;
            player.Health = 20;
            // The first pellet at (72, 200) touches the player at once. The second, at (300, 100),
            // is away from him and above the floor, to show whether the room's other entities keep
            // moving.
            SmallHealth pellet = new SmallHealth(level.ActiveRooms[0], new Vector2(72, 200), false, Vector2.Zero);
            SmallHealth falling = new SmallHealth(level.ActiveRooms[0], new Vector2(300, 100), false, Vector2.Zero);
            level.ActiveRooms[0].Add(pellet);
            level.ActiveRooms[0].Add(falling);

            _fixture.Frames(1);
            Assert.Equal(Level.State.PlayerHealing, level.CurrentState);
            // One frame after the touch, the level is pausing to heal and health has not yet
            // reached 22, so the 2 points arrive in steps.
            Assert.True(player.Health < 22);

            // The player and the room stand still while he heals.
            GameFixture.Hold(Keys.Right);
            _fixture.Frames(1);
            float fallingY = falling.Position.Y;
            // While the level is in PlayerHealing, Right is held, yet x stays at 64 and the second
            // pellet's y does not change. The loop stops after 20 frames or when the pause ends.
            for (int i = 0; i < 20 && level.CurrentState == Level.State.PlayerHealing; i++)
            {
                Assert.Equal(64, player.Position.X);
                Assert.Equal(fallingY, falling.Position.Y);
                _fixture.Frames(1);
            }
            Assert.Equal(Level.State.Normal, level.CurrentState);
            // 20 plus the pellet's 2 gives 22.
            Assert.Equal(22, player.Health);
            _fixture.Frames(4);
            // A few frames later the taken pellet is gone and the held Right key moves the player
            // again.
            Assert.DoesNotContain(pellet, level.ActiveRooms[0].Entities);
            Assert.True(player.Position.X > 64);
        }

        [Fact]
        public void HealingStopsAtTheMaximumAndAtFullHealthAPickupIsTakenWithoutAPause()
        {
            Level level = StartLevel();
            Player player = level.PlayerOne;
            Room room = level.ActiveRooms[0];
            player.Health = 25;
            room.Add(new LargeHealth(room, new Vector2(72, 196), false, Vector2.Zero));
            // The first pass always runs a frame, since the state is Normal until the pickup is
            // touched. Frames then continue while healing, for at most 40.
            for (int i = 0; i < 40 && (i == 0 || level.CurrentState == Level.State.PlayerHealing); i++)
                _fixture.Frames(1);
            Assert.Equal(Level.State.Normal, level.CurrentState);
            // 25 plus the large pickup stops at 28, the highest health these tests reach.
            Assert.Equal(28, player.Health);

            SmallHealth pellet = new SmallHealth(room, new Vector2(72, 200), false, Vector2.Zero);
            room.Add(pellet);
            // At 28, a small pellet is taken within two frames and the level never leaves Normal.
            _fixture.Frames(2);
            Assert.Equal(Level.State.Normal, level.CurrentState);
            Assert.DoesNotContain(pellet, room.Entities);
        }

        [Fact]
        public void ExtraLifeAddsALife()
        {
            Level level = StartLevel();
            Room room = level.ActiveRooms[0];
            // Lives is static on Player, so the count is read before the pickup rather than
            // assumed.
            int lives = Player.Lives;
            ExtraLife extraLife = new ExtraLife(room, new Vector2(72, 200), false, Vector2.Zero);
            room.Add(extraLife);

            _fixture.Frames(2);
            Assert.Equal(lives + 1, Player.Lives);
            Assert.DoesNotContain(extraLife, room.Entities);
        }

        /// <summary>
        /// The Start room's floor is ice at columns 8-12 (x = 256 to 415).
        /// </summary>
        [Fact]
        public void TurnsQuicklyOnSolidGroundAndSlowlyOnIce()
        {
            Player player = StartLevel().PlayerOne;

            GameFixture.Hold(Keys.Right);
            // On solid ground, after 10 frames running right, 3 frames of Left already reverse the
            // speed.
            _fixture.Frames(10);
            GameFixture.Hold(Keys.Left);
            _fixture.Frames(3);
            Assert.True(player.Speed.X < 0, "on solid ground: " + player.Speed.X);

            GameFixture.Hold();
            // x = 262 lies on the ice columns; he stands there 10 frames before running.
            player.Position = new Vector2(262, 185);
            _fixture.Frames(10);
            GameFixture.Hold(Keys.Right);
            _fixture.Frames(25);
            GameFixture.Hold(Keys.Left);
            // After 25 frames running right on ice, 5 frames of Left still leave him moving right,
            // and 15 more reverse him.
            _fixture.Frames(5);
            Assert.True(player.Speed.X > 0, "on ice: " + player.Speed.X);
            _fixture.Frames(15);
            Assert.True(player.Speed.X < 0, "on ice later: " + player.Speed.X);
        }
    }
}
