using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MegaManRipoff.MainGameClasses;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static MegaManRipoff.Tests.GameFixture;

namespace MegaManRipoff.Tests
{
    /// <summary>
    /// Each enemy and effect run by the real game: a fresh main game is built through Game1's own
    /// state change, entities go into the level's active room through Room.Add (or are the shipped
    /// ones), the player is placed by Position, and frames are run.
    /// </summary>
    [Collection("Game")]
    public class EnemyTests : IDisposable
    {
        /// <summary>
        /// Where the player stands on the floor of Level1's first room.
        /// </summary>
        private const float FloorY = 185;

        private readonly GameFixture _fixture;

        private Level _level;
        private Room _room;

        private Player Player { get { return _level.PlayerOne; } }

        public EnemyTests(GameFixture fixture)
        {
            _fixture = fixture;
        }

        public void Dispose()
        {
            GameFixture.Hold();
        }

        #region Helpers
        /// <summary>
        /// Builds a fresh main game at the difficulty (as choosing it on the title does) and takes
        /// its level and active room.
        /// </summary>
        private void StartGame(GameDifficulty difficulty)
        {
            _fixture.ChangeState(Game1.State.MainGame, difficulty);
            _level = (Level)Get(_fixture.State, "_level");
            _room = _level.ActiveRooms[0];
        }

        /// <summary>
        /// Level1's first room with its shipped entities taken out, the player standing on the
        /// floor at x 64.
        /// </summary>
        private void StartEmptyRoom(GameDifficulty difficulty)
        {
            _level = _fixture.StartEmptyRoom(difficulty);
            _room = _level.ActiveRooms[0];
        }

        private T Add<T>(T entity) where T : Entity
        {
            _room.Add(entity);
            _fixture.Frames(1);
            return entity;
        }

        private List<Bullet> BulletsOf(Entity owner)
        {
            return _room.Bullets.Where(b => b.BulletOwner == owner).ToList();
        }

        /// <summary>
        /// Runs frames until the condition holds, at most max of them; true if it came to hold.
        /// </summary>
        private bool RunUntil(Func<bool> condition, int max)
        {
            for (int i = 0; i < max; i++)
            {
                if (condition())
                    return true;
                _fixture.Frames(1);
            }
            return condition();
        }

        private static Vector2 Centre(Rectangle rectangle)
        {
            return new Vector2(rectangle.Center.X, rectangle.Center.Y);
        }

        /// <summary>
        /// The player fires one shot from where he is now.
        /// </summary>
        private Bullet Shoot()
        {
            _fixture.Press(Keys.X);
            return _room.Bullets.Last(b => b.BulletOwner == Player);
        }
        #endregion

        #region Metool
        [Theory]
        [InlineData(GameDifficulty.Easy, 1)]
        [InlineData(GameDifficulty.Normal, 3)]
        public void Metool_HidesUntilThePlayerStaysNear_ThenPopsUpFiresAndHidesAgain(GameDifficulty difficulty, int shots)
        {
            StartEmptyRoom(difficulty);
            Metool metool = Add(new Metool(_room, new Vector2(350, 190), false));

            // Out of range (more than 210 pixels): it stays behind its helmet, the low box.
            _fixture.Frames(40);
            Assert.Equal(12, metool.Hitbox.Height);
            Assert.Empty(BulletsOf(metool));

            // In range it waits a while before popping up.
            Player.Position = new Vector2(200, FloorY);
            _fixture.Frames(20);
            Assert.Equal(12, metool.Hitbox.Height);

            Assert.True(RunUntil(() => BulletsOf(metool).Count > 0, 60));
            Assert.Equal(21, metool.Hitbox.Height);
            List<Bullet> bullets = BulletsOf(metool);
            Assert.Equal(shots, bullets.Count);
            Vector2[] before = bullets.Select(b => b.Position).ToArray();
            _fixture.Frames(1);
            // Fired towards the player on the left: one straight, the others 45 degrees up and down.
            Vector2[] steps = bullets.Select((b, i) => b.Position - before[i]).ToArray();
            Assert.All(steps, step => Assert.True(step.X < 0));
            Assert.Equal(shots, steps.Select(step => Math.Sign(Math.Round(step.Y, 3))).Distinct().Count());

            Assert.True(RunUntil(() => metool.Hitbox.Height == 12, 150));
        }

        [Fact]
        public void Metool_ThatShouldRun_RunsAtThePlayerAfterFiring_TheOtherDucksWhereItIs()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            Metool stayer = new Metool(_room, new Vector2(230, 190), false);
            Metool runner = new Metool(_room, new Vector2(260, 190), true);
            _room.Add(stayer);
            Add(runner);

            Assert.True(RunUntil(() => BulletsOf(runner).Count > 0 && BulletsOf(stayer).Count > 0, 30));
            float stayerX = stayer.Position.X, runnerX = runner.Position.X;

            _fixture.Frames(90);
            Assert.Equal(stayerX, stayer.Position.X);
            Assert.True(runner.Position.X < runnerX - 50, "the runner ran " + (runnerX - runner.Position.X) + " pixels");
            Assert.Equal(12, stayer.Hitbox.Height);
            Assert.Equal(12, runner.Hitbox.Height);
        }

        [Fact]
        public void PlayerShot_GlancesOffAHidingMetool()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            // On the half-height ledge of the first room, out of the player's range, so the
            // hiding box is level with a shot from the air.
            Metool metool = Add(new Metool(_room, new Vector2(352, 90), false));
            Player.Position = new Vector2(20, FloorY);
            _fixture.Frames(15);
            Assert.Equal(new Rectangle(354, 116, 16, 12), metool.Hitbox);

            Player.Position = new Vector2(100, 100);
            Bullet shot = Shoot();
            Assert.True(shot.Hitbox.Intersects(new Rectangle(0, 116, 1024, 12)));

            Assert.True(RunUntil(() => shot.Hitbox.IsEmpty, 60));
            Vector2 deflectedAt = shot.Position;
            _fixture.Frames(2);
            Assert.True(shot.Position.X < deflectedAt.X && shot.Position.Y < deflectedAt.Y);
            Assert.Contains(metool, _room.Entities);
            Assert.Equal(1, metool.Health);
        }
        #endregion

        #region Other enemies
        [Fact]
        public void PitLurker_JumpsAtAPlayerPassingOverItsPit_AndSwaysBackDown()
        {
            StartGame(GameDifficulty.Normal);
            PitLurker lurker = _room.Entities.OfType<PitLurker>().Single();
            Vector2 home = lurker.Position;
            _fixture.Frames(20);
            Assert.Equal(home, lurker.Position);

            // Falling, the player passes over the pit for one frame and is then put back on firm
            // ground: it leaps for where his fall would take him.
            Player.Position = new Vector2(400, 50);
            Assert.True(RunUntil(() => Player.CurrentState == Player.State.Falling, 10));
            Player.Position = new Vector2(home.X - 18, 100);
            Rectangle passing = Player.Hitbox;
            _fixture.Frames(1);
            Player.Position = new Vector2(64, FloorY);

            float top = home.Y, left = home.X, right = home.X;
            bool back = RunUntil(() =>
            {
                top = Math.Min(top, lurker.Position.Y);
                left = Math.Min(left, lurker.Position.X);
                right = Math.Max(right, lurker.Position.X);
                return top < home.Y && lurker.Position == home;
            }, 200);

            Assert.InRange(top, passing.Top - 32, passing.Bottom);
            Assert.True(right - left > 5, "it swayed " + (right - left) + " pixels");
            Assert.True(back);
            _fixture.Frames(5);
            Assert.Equal(home, lurker.Position);
        }

        [Fact]
        public void PipiGenerator_DropsAnEggAboveThePlayer_ThatHatchesIntoBabiesAndTwoShellHalves()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            Add(new PipiGenerator(_room, new Rectangle(200, 0, 824, 288)));

            // Outside the area nothing comes; inside, an egg every 150 updates.
            _fixture.Frames(20);
            Player.Position = new Vector2(250, FloorY);
            _fixture.Frames(149);
            Assert.Empty(_room.Entities.OfType<PipiEgg>());
            _fixture.Frames(1);
            PipiEgg egg = _room.Entities.OfType<PipiEgg>().Single();
            Assert.Equal(new Vector2(Player.Hitbox.Center.X, _room.Camera.Area.Top - 16), egg.Position);

            Player.Position = new Vector2(64, FloorY);
            Assert.True(RunUntil(() => !_room.Entities.Contains(egg), 60));
            List<PipiBaby> babies = _room.Entities.OfType<PipiBaby>().ToList();
            Assert.Equal(4, babies.Count);
            Assert.Equal(2, _room.SpecialEffects.OfType<Eggshell>().Count());
            Assert.Single(_room.SpecialEffects.OfType<ExplosionEffect>());

            // After their drift every baby flies at the player.
            _fixture.Frames(31);
            Vector2 player = Centre(Player.Hitbox);
            Assert.All(babies, baby =>
            {
                Assert.Contains(baby, _room.Entities);
                Assert.Equal(3, baby.Speed.Length(), 3);
                Assert.True(Vector2.Dot(baby.Speed, player - Centre(baby.Hitbox)) > 0);
            });

            Assert.True(RunUntil(() => !_room.SpecialEffects.OfType<Eggshell>().Any(), 30));
        }

        [Fact]
        public void QuickManLaserGenerator_FiresItsBeamAfterItsDelay_AndLeaves()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            QuickManLaserGenerator generator = Add(new QuickManLaserGenerator(_room, new Vector2(480, 140), 30, Entity.Direction.Left));

            _fixture.Frames(29);
            Assert.Empty(_room.Bullets.OfType<QuickManLaser>());
            _fixture.Frames(1);
            QuickManLaser laser = _room.Bullets.OfType<QuickManLaser>().Single();
            Assert.Same(generator, laser.BulletOwner);
            Assert.DoesNotContain(generator, _room.Entities);

            // The beam stretches from the generator at 6 pixels an update on Normal.
            _fixture.Frames(10);
            Assert.Equal(new Rectangle(420, 140, 60, 16), laser.Hitbox);
        }

        [Fact]
        public void BigEvilKillingThing_TakesTheCameraRisesStopsWithAShake_AndKillsOnTouch()
        {
            StartGame(GameDifficulty.Hard);
            Invoke(_fixture.State, "NextLevel");
            _level = (Level)Get(_fixture.State, "_level");
            _room = _level.ActiveRooms[0];
            BigEvilKillingThing thing = _room.Entities.OfType<BigEvilKillingThing>().Single();
            float startY = thing.Position.Y;

            _fixture.Frames(30);
            Assert.Same(thing, _room.Camera.Focus);
            Assert.True(thing.Position.Y < startY);

            // Skip most of the climb: the player on the top ledge, the thing just under it.
            Player.Position = new Vector2(88, 121);
            thing.Position = new Vector2(0, 186);
            Assert.True(RunUntil(() => Get(thing, "_currentState").ToString() == "Stopped", 120));
            Assert.True((int)Get(_room.Camera, "_shakeTimer") > 0);
            Assert.True(thing.Hitbox.Bottom <= _room.Area.Top + _room.Camera.Area.Height);
            Vector2 stoppedAt = thing.Position;
            _fixture.Frames(5);
            Assert.Equal(stoppedAt, thing.Position);
            Assert.Same(Player, _room.Camera.Focus);

            Player.Position = new Vector2(200, thing.Hitbox.Top - 10);
            _fixture.Frames(1);
            Assert.Equal(Player.State.Dying, Player.CurrentState);
            Assert.Equal(Level.State.PlayerDeath, _level.CurrentState);
        }

        [Fact]
        public void SniperJoe_ShieldsAndFacesThePlayer_ThenNowAndThenLowersItToFire()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            SniperJoe joe = Add(new SniperJoe(_room, new Vector2(250, 190)));
            _fixture.Frames(2);
            Assert.Equal(Entity.Direction.Left, joe.CurrentDirection);
            Player.Position = new Vector2(400, FloorY);
            _fixture.Frames(1);
            Assert.Equal(Entity.Direction.Right, joe.CurrentDirection);
            Player.Position = new Vector2(64, FloorY);
            _fixture.Frames(1);
            Assert.Equal(Entity.Direction.Left, joe.CurrentDirection);

            Bullet shot = Shoot();
            Assert.True(RunUntil(() => shot.Hitbox.IsEmpty, 40));
            Assert.Equal(5, joe.Health);

            // Three shots straight at the player, then the shield again.
            HashSet<Bullet> shots = new HashSet<Bullet>();
            Assert.True(RunUntil(() => { shots.UnionWith(BulletsOf(joe)); return shots.Count > 0; }, 100));
            Assert.False((bool)Get(joe, "_deflectBullets"));
            Bullet first = shots.Single();
            Vector2 firedAt = first.Position;
            _fixture.Frames(1);
            Assert.True(first.Position.X < firedAt.X && first.Position.Y == firedAt.Y);

            Assert.True(RunUntil(() => { shots.UnionWith(BulletsOf(joe)); return (bool)Get(joe, "_deflectBullets"); }, 90));
            Assert.Equal(3, shots.Count);
        }

        [Fact]
        public void Tripropellan_HoversInPlace_AndFiresAtThePlayer_WhoseHealthItsShotTakes()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            Tripropellan tripropellan = Add(new Tripropellan(_room, new Vector2(200, 120)));
            int health = Player.Health;

            float low = 120, high = 120;
            Assert.True(RunUntil(() =>
            {
                low = Math.Min(low, tripropellan.Position.Y);
                high = Math.Max(high, tripropellan.Position.Y);
                Assert.Equal(200, tripropellan.Position.X);
                return BulletsOf(tripropellan).Count > 0;
            }, 90));
            Assert.InRange(low, 115.9f, 118);
            Assert.InRange(high, 122, 124.1f);
            Assert.Equal(Entity.Direction.Left, tripropellan.CurrentDirection);

            Bullet shot = BulletsOf(tripropellan).Single();
            Vector2 firedAt = shot.Position;
            _fixture.Frames(1);
            Vector2 aim = Vector2.Normalize(Centre(Player.Hitbox) - firedAt);
            Assert.True(Vector2.Dot(Vector2.Normalize(shot.Position - firedAt), aim) > 0.99f);

            Assert.True(RunUntil(() => Player.Health < health, 80));
            Assert.Equal(health - shot.Damage, Player.Health);
        }

        [Fact]
        public void YellowDevil_BlobsCrossTheRoomOneByOne_ThenItsEyeOpensAndFires()
        {
            StartGame(GameDifficulty.Hard);
            // Respawn at the checkpoint before the boss, then drop through the floor's gap.
            typeof(Level).GetField("_latestCheckpointIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_level, 3);
            _level.Initialise();
            Room gate = _level.ActiveRooms[0];
            Player.Position = new Vector2(gate.Area.Left + 350, gate.Area.Top + 100);
            Assert.True(RunUntil(() => _level.ActiveRooms.Count == 1 && _level.ActiveRooms[0] != gate, 200));
            _room = _level.ActiveRooms[0];
            // At the room's left end, under the edge of the body, which hurts him.
            Player.Position = new Vector2(_room.Area.Left - 6, _room.Area.Top - 39);

            YellowDevil devil = _room.Entities.OfType<YellowDevil>().Single();
            // The body joins the room's bullets on its first update, after the introduction.
            List<YellowDevilBlob> blobs = new List<YellowDevilBlob>((List<YellowDevilBlob>)Get(devil, "_blobs"));
            int middle = _room.Area.Center.X;
            Assert.Equal(20, blobs.Count);
            Assert.All(blobs, blob => Assert.True(blob.Position.X < middle));
            // Hard's blobs hit harder than Normal's 4.
            Assert.All(blobs, blob => Assert.Equal(5, blob.Damage));

            // The frames on which a blob sets off: one at a time, 30 updates apart on Hard.
            List<int> departures = new List<int>();
            int frame = 0;
            bool openedAfterCrossing = false;
            Dictionary<YellowDevilBlob, YellowDevilBlob.State> was = blobs.ToDictionary(b => b, b => b.CurrentState);
            Assert.True(RunUntil(() =>
            {
                frame++;
                // Refilled, so he lives until the eye fires.
                Player.Health = Player.MaxHealth;
                foreach (YellowDevilBlob blob in blobs)
                {
                    if (was[blob] == YellowDevilBlob.State.Formed && blob.CurrentState != YellowDevilBlob.State.Formed)
                        departures.Add(frame);
                    was[blob] = blob.CurrentState;
                }
                if (!devil.Hitbox.IsEmpty && departures.Count == 20)
                    openedAfterCrossing |= blobs.All(b => b.CurrentState == YellowDevilBlob.State.Formed && b.Position.X >= middle);
                return BulletsOf(devil).OfType<BasicBullet>().Any();
            }, 1500));
            Assert.Equal(20, departures.Count);
            Assert.All(departures.Skip(1).Select((f, i) => f - departures[i]), gap => Assert.Equal(30, gap));
            Assert.True(openedAfterCrossing);

            Bullet shot = BulletsOf(devil).OfType<BasicBullet>().Single();
            Vector2 firedAt = shot.Position;
            _fixture.Frames(1);
            Assert.True(Vector2.Dot(shot.Position - firedAt, Centre(Player.Hitbox) - firedAt) > 0);
        }
        #endregion

        #region Effects
        [Fact]
        public void PlayerDeathBurst_SpreadsTwoRingsFromThePlayer_ThatLeaveOutOfView()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            // A laser takes the whole of the player's health on Normal.
            Add(new QuickManLaserGenerator(_room, new Vector2(150, 190), 1, Entity.Direction.Left));
            Assert.True(RunUntil(() => Player.CurrentState == Player.State.Dying, 30));
            Vector2 centre = Centre(Player.Hitbox);

            Assert.True(RunUntil(() => _room.SpecialEffects.OfType<PlayerDeathEffect>().Any(), 50));
            List<PlayerDeathEffect> burst = _room.SpecialEffects.OfType<PlayerDeathEffect>().ToList();
            Assert.Equal(16, burst.Count);
            Assert.All(burst, effect => Assert.Equal(centre, (Vector2)Get(effect, "_position")));

            _fixture.Frames(10);
            Assert.Equal(new[] { 10f, 20f }, burst.Select(e => (float)Math.Round((((Vector2)Get(e, "_position")) - centre).Length())).Distinct().OrderBy(d => d));

            Rectangle view = _room.Camera.Area;
            view.Inflate(12, 12);
            for (int i = 0; i < 110; i++)
            {
                _fixture.Frames(1);
                Assert.All(_room.SpecialEffects.OfType<PlayerDeathEffect>(), effect => Assert.True(view.Contains((Vector2)Get(effect, "_position"))));
            }
            Assert.InRange(_room.SpecialEffects.OfType<PlayerDeathEffect>().Count(), 1, 10);
        }

        [Fact]
        public void DarkArea_DarkensTheViewWhileThePlayerCrossesIt_ThenFadesAndLeaves()
        {
            StartEmptyRoom(GameDifficulty.Normal);
            DarkArea dark = Add(new DarkArea(_room, new Rectangle(100, 0, 100, 288)));
            System.Collections.ICollection resources = (System.Collections.ICollection)Get(_fixture.Game.GraphicsDevice, "_resources");

            Hold(Keys.Right);
            Assert.True(RunUntil(() => (float)Get(dark, "_alpha") == 1.0f, 100));
            // Every draw reuses one texture for the dimming colour.
            int textures = resources.Count;
            _fixture.Frames(10);
            Assert.True(resources.Count <= textures);

            Assert.True(RunUntil(() => Player.Hitbox.Left > 200, 100));
            Hold();
            Assert.True(RunUntil(() => !_room.Entities.Contains(dark), 110));
        }
        #endregion
    }
}
