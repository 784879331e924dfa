/*
 * Checks three rules directly. Animations are stepped by hand outside any room, while an enemy and
 * items are placed in an empty room that the fixture runs frame by frame. The animation frames
 * carry their index as the source rectangle's X, so the frame on show can be read back as a
 * number. Each test compares counts of updates with what is shown, left in place or removed.
 */
using System;
using System.Linq;
using MegaManRipoff.MainGameClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// The rules the entities rest on: Animation's timing, Enemy's handling of the player's
    /// bullets, and Item's fall and time-out.
    /// </summary>
    [Collection("Game")]
    public class RuleTests : IDisposable
    {
        private readonly GameFixture _fixture;

        public RuleTests(GameFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            GameFixture.Hold();
        }

        /// <summary>
        /// A frame whose source rectangle's X names it.
        /// </summary>
        private static Tuple<Rectangle, Vector2, int> Frame(int name, int updates)
        {
            // Item1 is a 1-by-1 source rectangle at x = name, and Item3 is how many updates the
            // frame is shown.
            return new Tuple<Rectangle, Vector2, int>(new Rectangle(name, 0, 1, 1), Vector2.Zero, updates);
        }

        [Fact]
        public void AnimationShowsEachFrameForItsCountThenEndsAndLoopsFromTheLoopFrame()
        {
            // Frames 0, 1 and 2 are shown for 2, 3 and 1 updates, with frame 1 as the one looping
            // returns to.
            Animation animation = new Animation(Frame(0, 2), 1);
            animation.AddFrame(Frame(1, 3));
            animation.AddFrame(Frame(2, 1));
            int ends = 0;
            animation.OnAnimationEnd += delegate { ends++; };

            string shown = "";
            for (int i = 0; i < 10; i++)
            {
                shown += animation.CurrentFrame.Item1.X;
                animation.Update();
            }

            // Traced: 0 twice, 1 three times and 2 once, then back to frame 1 three times and 2
            // once, giving 0011121112. Finishing frame 2 raises the end event, after the 6th and
            // 10th updates.
            Assert.Equal("0011121112", shown);
            Assert.Equal(2, ends);
        }

        [Fact]
        public void AnimationHoldsAFrameOfNoCountAndEndsOnceOnAHeldLastFrame()
        {
            // Frame 1 has a count of 0. In middle it is followed by frame 2; in last it is the
            // final frame.
            Animation middle = new Animation(Frame(0, 1));
            middle.AddFrame(Frame(1, 0));
            middle.AddFrame(Frame(2, 1));
            Animation last = new Animation(Frame(0, 1));
            last.AddFrame(Frame(1, 0));
            int middleEnds = 0, lastEnds = 0;
            middle.OnAnimationEnd += delegate { middleEnds++; };
            last.OnAnimationEnd += delegate { lastEnds++; };

            for (int i = 0; i < 5; i++)
            {
                middle.Update();
                last.Update();
            }

            // After five updates both stay on frame 1. Middle never reaches its end, while last
            // raises its end once and not again on later updates.
            Assert.Equal(1, middle.CurrentFrame.Item1.X);
            Assert.Equal(0, middleEnds);
            Assert.Equal(1, last.CurrentFrame.Item1.X);
            Assert.Equal(1, lastEnds);
        }

        /// <summary>
        /// A Tripropellan with 2 health hovers in the player's line of fire; it does not fire
        /// for its first 80 updates.
        /// </summary>
        [Fact]
        public void PlayerBulletHurtsAnEnemyPassesWhileItIsInvincibleAndDestroysItInAnExplosionThatLeaves()
        {
            Level level = _fixture.StartEmptyRoom(GameDifficulty.Normal);
            Room room = level.ActiveRooms[0];
            // At (130, 190) the enemy sits in the path of shots fired from the spawn point.
            Tripropellan enemy = new Tripropellan(room, new Vector2(130, 190));
            enemy.Health = 2;
            room.Add(enemy);

            _fixture.Press(Keys.X);
            Bullet first = room.Bullets.Single();
            _fixture.Press(Keys.X);
            Bullet second = room.Bullets.Last();
            // After 11 frames, the first shot has hit, taking health from 2 to 1 and leaving the
            // room. The second shot passed through while the enemy was invincible and is now
            // beyond its right edge.
            _fixture.Frames(11);
            Assert.Equal(1, enemy.Health);
            Assert.DoesNotContain(first, room.Bullets);
            Assert.Contains(second, room.Bullets);
            Assert.True(second.Position.X > enemy.Hitbox.Right, "the second bullet passed");

            // Five more frames, then a third shot, with up to 10 frames for it to take health to
            // 0, which removes the enemy.
            _fixture.Frames(5);
            _fixture.Press(Keys.X);
            for (int i = 0; i < 10 && room.Entities.Contains(enemy); i++)
                _fixture.Frames(1);
            Assert.Equal(0, enemy.Health);
            Assert.DoesNotContain(enemy, room.Entities);

            // The explosion plays at the enemy's centre, then leaves.
            ExplosionEffect explosion = room.SpecialEffects.OfType<ExplosionEffect>().Single();
            // The explosion's private _position must equal the destroyed enemy's hitbox centre.
            Assert.Equal(new Vector2(enemy.Hitbox.Center.X, enemy.Hitbox.Center.Y), (Vector2)GameFixture.Get(explosion, "_position"));
            _fixture.Frames(10);
            Assert.Contains(explosion, room.SpecialEffects);
            _fixture.Frames(10);
            Assert.DoesNotContain(explosion, room.SpecialEffects);
        }

        [Fact]
        public void ItemFallsOntoTheTilesAndATimedItemLeaves()
        {
            Level level = _fixture.StartEmptyRoom(GameDifficulty.Normal);
            Room room = level.ActiveRooms[0];
            // Both items start at y = 100 with no speed; only the second is built with the timed
            // flag set.
            SmallHealth lasting = new SmallHealth(room, new Vector2(150, 100), false, Vector2.Zero);
            SmallHealth timed = new SmallHealth(room, new Vector2(190, 100), true, Vector2.Zero);
            room.Add(lasting);
            room.Add(timed);

            _fixture.Frames(40);
            // Within 40 frames both rest with their bottoms on the floor at y = 224.
            Assert.Equal(224, lasting.Hitbox.Bottom);
            Assert.Equal(224, timed.Hitbox.Bottom);
            Assert.Contains(timed, room.Entities);

            // By 370 frames the timed item has been removed, while the other still lies at 224.
            _fixture.Frames(330);
            Assert.Equal(224, lasting.Hitbox.Bottom);
            Assert.DoesNotContain(timed, room.Entities);
            Assert.Contains(lasting, room.Entities);
        }
    }
}
