using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static MegaManRipoff.Tests.GameFixture;

using MegaManRipoff.GameOverClasses;
using MegaManRipoff.MainGameClasses;
using MegaManRipoff.TitleScreenClasses;
using MegaManRipoff.UI;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// The program shell: the title menu and its controls window, exit, the game-over and you-win
    /// screens, and the menu rules they rest on. Each test builds the state it starts from through
    /// Game1's own private ChangeState, the join every state's quit goes through.
    /// </summary>
    [Collection("Game")]
    public class ShellTests : IDisposable
    {
        private readonly GameFixture _fixture;

        public ShellTests(GameFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            GameFixture.Hold();
        }

        private void PressTimes(Keys key, int times)
        {
            for (int i = 0; i < times; i++)
                _fixture.Press(key);
        }

        [Fact]
        public void DifficultyItemStartsTheMainGameAtThatDifficultyAfterItsDelay()
        {
            _fixture.ChangeState(Game1.State.TitleScreen, GameDifficulty.Normal);

            PressTimes(Keys.Down, 2);
            GameFixture.Hold(Keys.Z);
            _fixture.Frames(1);
            GameFixture.Hold();

            // The item is selected on the 70th update after the one that chose it.
            _fixture.Frames(69);
            Assert.IsType<TitleScreen>(_fixture.State);

            _fixture.Frames(1);
            MainGame mainGame = Assert.IsType<MainGame>(_fixture.State);
            Assert.Equal(GameDifficulty.Hard, mainGame.GameDifficulty);
        }

        [Fact]
        public void ControlsWindowPagesAndClosesWithoutTheMenuTakingItsKeys()
        {
            _fixture.ChangeState(Game1.State.TitleScreen, GameDifficulty.Normal);
            TitleScreen title = (TitleScreen)_fixture.State;
            ControlsWindow window = (ControlsWindow)Get(title, "_controlsWindow");
            Menu menu = (Menu)Get(title, "_menu");

            PressTimes(Keys.Down, 3);
            _fixture.Press(Keys.Enter);
            Assert.Equal(ControlsWindow.State.Open, window.CurrentState);

            // The menu takes no input while the window is open.
            _fixture.Press(Keys.Down);
            Assert.Equal(3, Get(menu, "_cursorIndex"));

            // The pages stop at the last one and do not wrap around.
            PressTimes(Keys.Right, 3);
            Assert.Equal("GamepadControls", Get(window, "_page").ToString());
            _fixture.Press(Keys.Left);
            Assert.Equal("KeyboardControls", Get(window, "_page").ToString());

            // Jump, Start and Shoot each close the window, and the press that closes it chooses
            // nothing: Jump or Start reaching the menu would choose Controls and reopen it.
            foreach (Keys key in new[] { Keys.Z, Keys.Enter, Keys.X })
            {
                _fixture.Press(key);
                _fixture.Frames(2);
                Assert.Equal(ControlsWindow.State.Closed, window.CurrentState);
                Assert.Null(Get(menu, "_chosenItem"));
                Assert.Same(title, _fixture.State);

                // The menu works again, with the cursor still on Controls.
                if (key != Keys.X)
                {
                    _fixture.Press(Keys.Enter);
                    Assert.Equal(ControlsWindow.State.Open, window.CurrentState);
                }
            }
        }

        [Fact]
        public void ExitItemExitsTheGame()
        {
            _fixture.ChangeState(Game1.State.TitleScreen, GameDifficulty.Normal);

            // The exit is cancelled in Game1's Exiting event, which MonoGame raises from Exit, so
            // the game shared by the other tests keeps running.
            bool exiting = false;
            EventHandler<ExitingEventArgs> onExiting = (sender, e) => { exiting = true; e.Cancel = true; };
            _fixture.Game.Exiting += onExiting;
            try
            {
                // Up from the first item wraps around to the last, Exit.
                _fixture.Press(Keys.Up);
                _fixture.Press(Keys.Enter);
            }
            finally
            {
                _fixture.Game.Exiting -= onExiting;
            }

            Assert.True(exiting);
        }

        [Fact]
        public void GameOverMenuAppearsAfterItsWaitAndContinuesAtTheSameDifficulty()
        {
            _fixture.ChangeState(Game1.State.GameOver, GameDifficulty.Hard);
            GameOverScreen gameOver = (GameOverScreen)_fixture.State;

            _fixture.Frames(359);
            Assert.Null(Get(gameOver, "_menu"));
            _fixture.Frames(1);
            Assert.NotNull(Get(gameOver, "_menu"));

            _fixture.Press(Keys.Enter);
            _fixture.Frames(69);
            MainGame mainGame = Assert.IsType<MainGame>(_fixture.State);
            Assert.Equal(GameDifficulty.Hard, mainGame.GameDifficulty);

            // The game-over song no longer plays: the level's own track does.
            _fixture.Frames(1);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Same(Get(Get(mainGame, "_level"), "_currentMusic"), MediaPlayer.Queue.ActiveSong);
        }

        [Fact]
        public void GameOverQuitReturnsToTheTitle()
        {
            _fixture.ChangeState(Game1.State.GameOver, GameDifficulty.Easy);

            _fixture.Frames(360);
            _fixture.Press(Keys.Down);
            _fixture.Press(Keys.Enter);
            _fixture.Frames(69);
            Assert.IsType<TitleScreen>(_fixture.State);
        }

        [Fact]
        public void YouWinItemReturnsToTheTitle()
        {
            _fixture.ChangeState(Game1.State.YouWin, GameDifficulty.Easy);

            _fixture.Press(Keys.Enter);
            _fixture.Frames(69);
            Assert.IsType<TitleScreen>(_fixture.State);
        }
    }
}
