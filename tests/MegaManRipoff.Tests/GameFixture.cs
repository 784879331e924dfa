using System;
using System.Collections.Generic;
using System.Reflection;
using MegaManRipoff.MainGameClasses;
using Microsoft.Xna.Framework.GamerServices;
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
            // One update a frame: a fixed time step sleeps to 60 a second and runs extra updates to
            // catch up after a slow frame, which would blur the tests' counts of updates.
            Game.IsFixedTimeStep = false;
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
        /// Builds the named state through Game1's own private ChangeState, the join every state's
        /// quit goes through, with no key held.
        /// </summary>
        public void ChangeState(Game1.State state, GameDifficulty gameDifficulty)
        {
            Hold();
            Invoke(Game, "ChangeState", state, gameDifficulty);
        }

        /// <summary>
        /// Starts a main game at the difficulty, takes every entity out of Level1's first room and
        /// lets the player land on its floor at (64, 185).
        /// </summary>
        internal Level StartEmptyRoom(GameDifficulty gameDifficulty)
        {
            ChangeState(Game1.State.MainGame, gameDifficulty);
            Level level = (Level)Get(State, "_level");
            foreach (Entity entity in level.ActiveRooms[0].Entities)
                level.ActiveRooms[0].Remove(entity);
            Frames(20);
            return level;
        }

        /// <summary>
        /// Reads a private field, declared on the object's class or on a base class.
        /// </summary>
        public static object Get(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field != null)
                    return field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Calls a private method.
        /// </summary>
        public static void Invoke(object target, string method, params object[] arguments)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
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
