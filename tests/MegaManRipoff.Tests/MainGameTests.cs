using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

using MegaManRipoff.GameOverClasses;
using MegaManRipoff.MainGameClasses;
using MegaManRipoff.TitleScreenClasses;
using MegaManRipoff.YouWinClasses;

using Xunit;
using static MegaManRipoff.Tests.GameFixture;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// The main game as Game1 runs it on the shipped levels: difficulty filtering, scrolling from
    /// room to room, death and checkpoints, pausing, and the ways a level quits. Each test builds
    /// its own MainGame through Game1's ChangeState, as a quitting state does.
    /// </summary>
    [Collection("Game")]
    public class MainGameTests : IDisposable
    {
        /// <summary>
        /// Where the player stands to leave each room of Level1 (Start, Eggs, Shaft, Gate): on
        /// the right edge of the view, or in the gap of the floor at the bottom of the view.
        /// </summary>
        private static readonly Vector2[] Exits =
        {
            new Vector2(998, 184), new Vector2(1810, 252), new Vector2(2022, 761), new Vector2(2390, 825)
        };

        /// <summary>
        /// 40 updates of freeze and 200 of aftermath after the update the player dies in.
        /// </summary>
        private const int DeathUpdates = 240;

        /// <summary>
        /// The boss's 330 updates of death and the level's 300 after the victory tune starts.
        /// </summary>
        private const int BossDeathUpdates = 630;

        private readonly GameFixture _fixture;

        public MainGameTests(GameFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            GameFixture.Hold();
        }

        #region Helpers

        /// <summary>
        /// Builds a MainGame at the given difficulty the way Game1 builds the state a quit names.
        /// </summary>
        private MainGame StartMainGame(GameDifficulty difficulty)
        {
            _fixture.ChangeState(Game1.State.MainGame, difficulty);
            return (MainGame)_fixture.State;
        }

        private static Level LevelOf(MainGame mainGame)
        {
            return (Level)Get(mainGame, "_level");
        }

        private static List<Room> Rooms(Level level)
        {
            return (List<Room>)Get(level, "_rooms");
        }

        private static Room RoomOf(Entity entity)
        {
            return (Room)Get(entity, "_room");
        }

        /// <summary>
        /// Puts the player at the exit of the given Level1 room and runs the scroll to its end.
        /// </summary>
        private void LeaveRoom(Level level, int roomIndex)
        {
            level.PlayerOne.Position = Exits[roomIndex];
            _fixture.Frames(Level.SCROLL_DURATION + 1);
        }

        /// <summary>
        /// Drops the player below the view, which kills him, and runs the death to its end.
        /// </summary>
        private void FallToDeath(Level level)
        {
            Player player = level.PlayerOne;
            player.Position = new Vector2(player.Position.X, RoomOf(player).Area.Bottom + 32);
            _fixture.Frames(1);
            Assert.Equal(Level.State.PlayerDeath, level.CurrentState);
            _fixture.Frames(DeathUpdates);
        }

        /// <summary>
        /// Takes the player into the boss room and runs the boss introduction to its end.
        /// </summary>
        private YellowDevil MeetBoss(Level level)
        {
            for (int i = 0; i < Exits.Length; i++) LeaveRoom(level, i);
            Assert.Equal(Level.State.BossIntroduction, level.CurrentState);
            for (int i = 0; i < 400 && level.CurrentState == Level.State.BossIntroduction; i++) _fixture.Frames(1);
            Assert.Equal(Level.State.Normal, level.CurrentState);

            YellowDevil boss = level.ActiveRooms[0].Entities.OfType<YellowDevil>().Single();
            Assert.Equal(boss.MaxHealth, boss.Health);
            return boss;
        }

        /// <summary>
        /// Deals the boss all its health through its own damage path.
        /// </summary>
        private static void Destroy(YellowDevil boss)
        {
            Invoke(boss, "GetHurt", boss.Health);
        }

        #endregion

        [Fact]
        public void AnEntityListedForHardAppearsOnHardAlone()
        {
            Room normalStart = LevelOf(StartMainGame(GameDifficulty.Normal)).ActiveRooms[0];
            Room hardStart = LevelOf(StartMainGame(GameDifficulty.Hard)).ActiveRooms[0];

            Assert.Empty(normalStart.Entities.OfType<SniperJoe>());
            Assert.Single(hardStart.Entities.OfType<SniperJoe>());
            // Entities with no Difficulties appear on every difficulty.
            Assert.Equal(2, normalStart.Entities.OfType<Metool>().Count());
            Assert.Equal(2, hardStart.Entities.OfType<Metool>().Count());
        }

        [Fact]
        public void ReachingTheRightEdgeScrollsIntoTheNextRoom()
        {
            Level level = LevelOf(StartMainGame(GameDifficulty.Normal));
            List<Room> rooms = Rooms(level);
            GameCamera camera = rooms[0].Camera;

            level.PlayerOne.Position = Exits[0];
            _fixture.Frames(1);
            Assert.True(camera.IsScrolling);
            Assert.Equal(new[] { rooms[0], rooms[1] }, level.ActiveRooms);

            _fixture.Frames(Level.SCROLL_DURATION);
            Assert.False(camera.IsScrolling);
            Assert.Equal(new[] { rooms[1] }, level.ActiveRooms);
            Assert.Same(rooms[1], RoomOf(level.PlayerOne));
            Assert.Equal(rooms[1].Area.Left, camera.Area.Left);
            Assert.True(level.PlayerOne.Hitbox.Left > rooms[1].Area.Left);
        }

        [Fact]
        public void ADeathRestartsAtTheLastCheckpointUntilTheLivesRunOut()
        {
            Level level = LevelOf(StartMainGame(GameDifficulty.Normal));
            List<Room> rooms = Rooms(level);

            // Eggs has no checkpoint, so a death there goes back to Start.
            LeaveRoom(level, 0);
            Player player = level.PlayerOne;
            FallToDeath(level);
            Assert.NotSame(player, level.PlayerOne);
            Assert.Equal(Level.State.Normal, level.CurrentState);
            Assert.Equal(2, Player.Lives);
            Assert.Same(rooms[0], RoomOf(level.PlayerOne));
            Assert.Equal(new[] { rooms[0] }, level.ActiveRooms);
            Assert.Equal(rooms[0].Area.Left + rooms[0].Checkpoint.X, level.PlayerOne.Position.X);

            // Gate has one, so a death after reaching it goes back to Gate.
            for (int i = 0; i < 3; i++) LeaveRoom(level, i);
            FallToDeath(level);
            Assert.Equal(1, Player.Lives);
            Assert.Same(rooms[3], RoomOf(level.PlayerOne));
            Assert.Equal(rooms[3].Area.Left + rooms[3].Checkpoint.X, level.PlayerOne.Position.X);

            FallToDeath(level);
            Assert.IsType<GameOverScreen>(_fixture.State);
        }

        [Fact]
        public void PauseFreezesTheLevelUntilResumedOrQuitToTheTitle()
        {
            MainGame mainGame = StartMainGame(GameDifficulty.Normal);
            Level level = LevelOf(mainGame);
            _fixture.Frames(30);

            _fixture.Press(Keys.Enter);
            Assert.Equal(Level.State.Paused, level.CurrentState);
            Vector2 position = level.PlayerOne.Position;
            GameFixture.Hold(Keys.Right);
            _fixture.Frames(10);
            Assert.Equal(position, level.PlayerOne.Position);

            // Start closes the menu, and play goes on.
            _fixture.Press(Keys.Enter);
            Assert.Equal(Level.State.Normal, level.CurrentState);
            GameFixture.Hold(Keys.Right);
            _fixture.Frames(10);
            Assert.True(level.PlayerOne.Position.X > position.X);

            // Quit is the second item; it is chosen with Jump and acts 70 updates later.
            _fixture.Press(Keys.Enter);
            _fixture.Press(Keys.Down);
            _fixture.Press(Keys.Z);
            _fixture.Frames(68);
            Assert.Same(mainGame, _fixture.State);
            _fixture.Frames(2);
            Assert.IsType<TitleScreen>(_fixture.State);
        }

        [Fact]
        public void TheBossLeadsToLevel2WhoseCakeWinsTheGame()
        {
            MainGame mainGame = StartMainGame(GameDifficulty.Normal);
            Level level1 = LevelOf(mainGame);

            Destroy(MeetBoss(level1));
            Assert.Equal(Level.State.BossDeath, level1.CurrentState);
            _fixture.Frames(BossDeathUpdates - 1);
            Assert.Same(level1, LevelOf(mainGame));
            _fixture.Frames(1);

            Level level2 = LevelOf(mainGame);
            Assert.NotSame(level1, level2);
            Assert.Same(mainGame, _fixture.State);
            Assert.Equal(Level.State.Normal, level2.CurrentState);
            Cake cake = level2.ActiveRooms[0].Entities.OfType<Cake>().Single();

            level2.PlayerOne.Position = cake.Position;
            _fixture.Frames(2);
            Assert.IsType<YouWinScreen>(_fixture.State);
        }

        [Fact]
        public void TheBossOfTheLastLevelWinsTheGame()
        {
            MainGame mainGame = StartMainGame(GameDifficulty.Normal);
            // As if levels.xml listed Level1 alone.
            List<Tuple<string, string>> levelLocations = (List<Tuple<string, string>>)Get(mainGame, "_levelLocations");
            levelLocations.RemoveRange(1, levelLocations.Count - 1);

            Destroy(MeetBoss(LevelOf(mainGame)));
            _fixture.Frames(BossDeathUpdates);
            Assert.IsType<YouWinScreen>(_fixture.State);
        }
    }
}
