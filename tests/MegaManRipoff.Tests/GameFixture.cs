using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// Starts the real Game1 once for every test of the "Game" collection (a window needs a
    /// display: run under xvfb-run), and steps it a frame at a time with keys fed through
    /// MonoGame's internal Keyboard.SetKeys.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public Game1 Game { get; private set; }

        public GameFixture()
        {
            Game = new Game1();
            Game.RunOneFrame();
        }

        /// <summary>
        /// The state Game1 runs now.
        /// </summary>
        public GameState State
        {
            get { return (GameState)typeof(Game1).GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        /// <summary>
        /// Holds the given keys, and only those, from the next frame on.
        /// </summary>
        public static void Hold(params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Presses and releases a key, one frame each.
        /// </summary>
        public void Press(Keys key)
        {
            Hold(key);
            Frames(1);
            Hold();
            Frames(1);
        }

        public void Dispose()
        {
            Hold();
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
