/*
 * Runs one playable stage as a frame-driven state machine. Initialise builds the player, camera
 * and HUD in the latest checkpoint room, and Update steps the rooms, camera and player each frame.
 * Events from the player, camera, HUD and boss move the level between normal play, pause, healing,
 * death, boss introduction and boss death. One shared countdown drives the timed states, and when
 * it runs out the level either respawns through Initialise or raises OnQuit with a reason.
 * Initialise must run before Update or Draw, because both use the camera and player it creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using MegaManRipoff.UI;

namespace MegaManRipoff.MainGameClasses {
    class Level {

        /// <summary>
        /// Durations are counted in Update calls, because each timed state decrements _timer once
        /// per unpaused frame.
        /// </summary>
        private const int PlayerDeathDuration = 40;
        private const int PlayerDeathAftermathDuration = 200;
        private const int BossDeathAftermathDuration = 300;
        private const int MusicFadeDuration = 100;

        public const float GRAVITY = 0.6f;
        public const int SCROLL_DURATION = 60;

        public enum State {
            Normal,
            Paused,
            PlayerDeath,
            PlayerDeathAftermath,
            PlayerHealing,
            BossIntroduction,
            BossDeath,
            BossDeathAftermath
        }

        public enum MusicType {
            None,
            Level,
            Boss,
            Victory
        }

        /// <summary>
        /// Raised once, when the player-death countdown expires and the level enters the aftermath
        /// state.
        /// </summary>
        public event PlayerDeathUnfreeze OnPlayerDeathUnfreeze;
        public event Quit OnQuit;

        private MainGame _mainGame;

        private Player _playerOne;
        private IBoss _boss;
        private List<Room> _rooms;
        /// <summary>
        /// Index into _rooms that respawns start from; it is set only by the constructor and at
        /// scroll finish, so it survives every Initialise.
        /// </summary>
        private int _latestCheckpointIndex;
        /// <summary>
        /// Index of the room the player is in; it advances by one at each scroll start.
        /// </summary>
        private int _currentRoom;
        /// <summary>
        /// Holds one room normally and two during a camera scroll, with the old room at index 0 and
        /// the new room at index 1.
        /// </summary>
        private List<Room> _activeRooms;
        private List<Background> _backgrounds;
        private string _levelPath;
        private string _tileAssetName;
        private Dictionary<MusicType, Song> _music;
        private Song _currentMusic;
        private string _backgroundMusicAssetName;
        private GameCamera _gameCamera;
        private HeadsUpDisplay _headsUpDisplay;
        
        private PauseScreen _pauseScreen;
        private MenuItem _resumeItem;
        private MenuItem _quitItem;

        private State _currentState;
        /// <summary>
        /// A single countdown shared by PlayerDeath, PlayerDeathAftermath, BossDeath and
        /// BossDeathAftermath, and reloaded at each transition into one of them.
        /// </summary>
        private int _timer;
        private BossIntroduction _bossIntroduction;

        public Player PlayerOne { get { return _playerOne; } }
        public List<Room> ActiveRooms { get { return _activeRooms; } }

        public State CurrentState { get { return _currentState; } }

        public Level(MainGame mainGame, string levelPath, string tileAssetName, string backgroundMusicAssetName, List<Room> rooms, List<Background> backgrounds) {
            _mainGame = mainGame;
            _levelPath = levelPath;
            _tileAssetName = tileAssetName;
            _backgroundMusicAssetName = backgroundMusicAssetName;
            _rooms = rooms;
            _backgrounds = backgrounds;
            _latestCheckpointIndex = 0;
            foreach (Background background in backgrounds) background.AssignLevel(this);
        }

        /// <summary>
        /// Called for the first start and again for every respawn; each call creates a fresh
        /// player, camera and HUD, and the event handlers are attached to these new objects.
        /// </summary>
        public void Initialise() {
            _currentRoom = _latestCheckpointIndex;
            _activeRooms = new List<Room>();
            _activeRooms.Add(_rooms[_currentRoom]);
            Vector2 topLeft = new Vector2(_activeRooms[0].Area.Left, _activeRooms[0].Area.Top);
            // The checkpoint is relative to the room, so a room whose top-left is (640,0) with
            // checkpoint (32,100) spawns the player at (672,100).
            _playerOne = new Player(this, _activeRooms[0], topLeft + _activeRooms[0].Checkpoint);
            _gameCamera = new GameCamera(_mainGame, this, _playerOne.FocusPoint);
            _gameCamera.Focus = _playerOne;
            _headsUpDisplay = new HeadsUpDisplay(this);
            _headsUpDisplay.AddNormalHealthBar(_playerOne, new Vector2(8, 8), Color.White);
            _headsUpDisplay.AddLivesCounter(new Vector2(8, 260));
            _activeRooms[0].Initialise(_playerOne, _gameCamera, _headsUpDisplay);
            _playerOne.OnDeath += _playerOne_OnPlayerDeath;
            _playerOne.OnStartHealing += _playerOne_OnStartHealing;
            _playerOne.OnFinishHealing += _playerOne_OnFinishHealing;
            _playerOne.OnCakeCollect += _playerOne_OnCakeCollect;
            _gameCamera.OnScrollStart += _gameCamera_OnScrollStart;
            _gameCamera.OnScrollFinish += _gameCamera_OnScrollFinish;
            _headsUpDisplay.OnNewBossHealthBar += _headsUpDisplay_OnNewBossHealthBar;
            // Clears any boss from a previous life, so the death handler does not touch it again.
            _boss = null;
            if (Game1.DEBUG) _headsUpDisplay.AddText("debug", new Vector2(24, 8), Color.LawnGreen, Color.Black);
            // After a boss fight this puts the level song back; it is skipped if LoadContent has
            // not run yet.
            if (_music != null) _currentMusic = _music[MusicType.Level];
            // Repeating is restored here because BossDeath turns it off to play the victory song
            // once.
            MediaPlayer.IsRepeating = true;
            _currentState = State.Normal;
        }

        public void LoadContent(ContentManager content) {
            Tile.LoadContent(content, _levelPath + _tileAssetName);
            _music = new Dictionary<MusicType, Song>();
            _music[MusicType.Level] = content.Load<Song>(_levelPath + _backgroundMusicAssetName);
            _music[MusicType.Boss] = content.Load<Song>(@"Music\Boss");
            _music[MusicType.Victory] = content.Load<Song>(@"Music\Victory");
            _currentMusic = _music[MusicType.Level];
            foreach (Background background in _backgrounds) background.LoadContent(content, _levelPath);
        }

        private void CreatePauseScreen() {
            // Pausing only starts from Normal, so pressing Start during death, healing or boss
            // sequences does nothing.
            if (_currentState == State.Normal && InputHelper.IsStartPressed()) {
                _pauseScreen = new PauseScreen();
                _pauseScreen.Menu.OnClose += _pauseScreen_OnClose;
                _resumeItem = new MenuItem(_pauseScreen.Menu, "Resume", new Vector2(220, 109));
                _resumeItem.OnSelected += _resumeItem_OnSelected;
                _pauseScreen.Menu.AddItem(_resumeItem);
                _quitItem = new MenuItem(_pauseScreen.Menu, "Quit", new Vector2(220, 139), 70);
                _quitItem.OnSelected += _quitItem_OnSelected;
                _pauseScreen.Menu.AddItem(_quitItem);
                // Pausing rather than stopping lets MediaPlayer.Resume continue the song from the
                // same point.
                MediaPlayer.Pause();
                _currentState = State.Paused;
            }
        }

        /// <summary>
        /// Runs every unpaused frame, so after a Stop a changed _currentMusic starts on the next
        /// frame; death states are excluded so their silence or one-shot victory song is not
        /// restarted.
        /// </summary>
        private void PlayBackgroundMusic() {
            if (_currentMusic != null && Game1.MUSIC) {
                if (MediaPlayer.State != MediaState.Playing) {
                    if (_currentState != State.PlayerDeath && _currentState != State.PlayerDeathAftermath && _currentState != State.BossDeath && _currentState != State.BossDeathAftermath)
                        MediaPlayer.Play(_currentMusic);
                }
            }
        }

        private void PlayerDeath() {
            // Pre-decrement, so with PlayerDeathDuration of 40 the state changes on the 40th call.
            if (--_timer <= 0) {
                OnPlayerDeathUnfreeze(this, new EventArgs());
                _currentState = State.PlayerDeathAftermath;
                _timer = PlayerDeathAftermathDuration;
            }
        }

        private void PlayerDeathAftermath() {
            if (--_timer <= 0) {
                // While lives remain, the level restarts from the latest checkpoint; otherwise it
                // quits with OutOfLives.
                if (Player.Lives > 0) Initialise();
                else if (OnQuit != null) OnQuit(this, new LevelQuitEventArgs(LevelQuitEventArgs.QuitReason.OutOfLives));
            }
        }

        private void BossIntroductionMethod() {
            // Fades only while the level song is current, lowering volume by 0.01 per frame,
            // roughly 100 frames from 1.0. After the swap to boss music the condition is false, so
            // the fade and StartHealing happen once.
            if (_currentMusic == _music[MusicType.Level]) {
                MediaPlayer.Volume -= 0.01f;
                Debug.WriteLine(MediaPlayer.Volume);
                if (MediaPlayer.Volume <= 0) {
                    MediaPlayer.Stop();
                    _currentMusic = _music[MusicType.Boss];
                    MediaPlayer.Volume = 1.0f;
                    if (Game1.MUSIC) MediaPlayer.Play(_currentMusic);
                    _bossIntroduction.StartHealing();
                }
            }
        }

        /// <summary>
        /// Waits the boss-supplied time, then plays the victory song once and counts down
        /// BossDeathAftermathDuration before quitting with Victory.
        /// </summary>
        private void BossDeath() {
            if (--_timer <= 0) {
                MediaPlayer.Stop();
                MediaPlayer.IsRepeating = false;
                _currentMusic = _music[MusicType.Victory];
                if (Game1.MUSIC) MediaPlayer.Play(_currentMusic);
                _currentState = State.BossDeathAftermath;
                _timer = BossDeathAftermathDuration;
            }
        }

        private void BossDeathAftermath() {
            if (--_timer <= 0) {
                if (OnQuit != null) OnQuit(this, new LevelQuitEventArgs(LevelQuitEventArgs.QuitReason.Victory));
            }
        }

        public void Update(GameTime gameTime) {
            if (_currentState != State.Paused) {
                PlayBackgroundMusic();
                // Rooms freeze during scrolls, player death, healing and boss introductions, while
                // the camera and the player still update.
                if (!_gameCamera.IsScrolling && 
                    _currentState != State.PlayerDeath && 
                    _currentState != State.PlayerHealing && 
                    _currentState != State.BossIntroduction) {

                    foreach (Room activeRoom in _activeRooms) activeRoom.Update(gameTime);
                }
                _gameCamera.Update(gameTime);
                // A dead player is neither updated nor drawn.
                if (_playerOne.CurrentState != Player.State.Dead) _playerOne.Update(gameTime);                
                switch (_currentState) {
                    case State.PlayerDeath:
                        PlayerDeath();
                        break;
                    case State.PlayerDeathAftermath:
                        PlayerDeathAftermath();
                        break;
                    case State.BossIntroduction:
                        BossIntroductionMethod();
                        _bossIntroduction.Update();
                        break;
                    case State.BossDeath:
                        BossDeath();
                        break;
                    case State.BossDeathAftermath:
                        BossDeathAftermath();
                        break;
                    default:
                        break;
                }
                // CreatePauseScreen is not even checked during a boss introduction, so the intro
                // and music fade cannot be suspended.
                if (_currentState != State.BossIntroduction) CreatePauseScreen();
            } 
                
            else {
                // While paused, only the pause menu runs; its close or quit events are the only
                // way out of this state.
                _pauseScreen.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws in three batches: backgrounds behind, then rooms and player, both using the
        /// camera's world transform, then the HUD and pause screen using only the scale transform
        /// so they stay fixed on screen.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch) {
            
            // BACKGROUND:
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _gameCamera.Transformation);
            foreach (Background background in _backgrounds) background.Draw(spriteBatch);
            spriteBatch.End();

            // MAIN:
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _gameCamera.Transformation);
            foreach (Room activeRoom in _activeRooms) activeRoom.Draw(spriteBatch);
            if (_playerOne.CurrentState != Player.State.Dead) _playerOne.Draw(spriteBatch);
            spriteBatch.End();

            // FOREGROUND:
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointWrap, null, null, null, _gameCamera.ScaleTransformation);
            _headsUpDisplay.Draw(spriteBatch);
            if (_pauseScreen != null) _pauseScreen.Draw(spriteBatch);
            spriteBatch.End();
        }

        /// <summary>
        /// Unhooks the menu handlers and drops the screen, so the next pause builds a new menu,
        /// then resumes the paused song.
        /// </summary>
        private void _pauseScreen_OnClose(object sender, EventArgs e) {
            _currentState = State.Normal;
            _pauseScreen.Menu.OnClose -= _pauseScreen_OnClose;
            _resumeItem.OnSelected -= _resumeItem_OnSelected;
            _quitItem.OnSelected -= _quitItem_OnSelected;
            _pauseScreen = null;
            MediaPlayer.Resume();
        }

        private void _resumeItem_OnSelected(object sender, EventArgs e) {
            _pauseScreen_OnClose(sender, e);
        }

        private void _quitItem_OnSelected(object sender, EventArgs e) {
            if (OnQuit != null) OnQuit(this, new LevelQuitEventArgs(LevelQuitEventArgs.QuitReason.MenuQuit));
        }

        /// <summary>
        /// Rooms are entered in list order: the room at _currentRoom + 1 is added and initialised
        /// with the current player, camera and HUD before it scrolls into view.
        /// </summary>
        private void _gameCamera_OnScrollStart(object sender, ScrollEventArgs e) {
            _activeRooms.Add(_rooms[_currentRoom + 1]);
            _rooms[_currentRoom + 1].Initialise(_playerOne, _gameCamera, _headsUpDisplay);
            _currentRoom++;
        }

        /// <summary>
        /// Keeps only the new room at index 1 and drops the room scrolled away from. Entering a
        /// room with a checkpoint makes it the respawn point.
        /// </summary>
        private void _gameCamera_OnScrollFinish(object sender, ScrollEventArgs e) {
            Room activeRoom = _activeRooms[1];
            _activeRooms = new List<Room>();
            _activeRooms.Add(activeRoom);
            if (_activeRooms[0].Checkpoint != Room.NO_CHECKPOINT) _latestCheckpointIndex = _currentRoom;
        }

        private void _playerOne_OnStartHealing(object sender, EventArgs e) {
            _currentState = State.PlayerHealing;
        }

        private void _playerOne_OnFinishHealing(object sender, EventArgs e) {
            _currentState = State.Normal;
        }

        /// <summary>
        /// Detaches from the current player, camera, HUD and boss, so these old objects cannot
        /// change level state after Initialise replaces them; the stopped music stays silent
        /// because PlayBackgroundMusic skips death states.
        /// </summary>
        private void _playerOne_OnPlayerDeath(object sender, EventArgs e) {
            _currentState = State.PlayerDeath;
            _timer = PlayerDeathDuration;
            _gameCamera.OnScrollStart -= _gameCamera_OnScrollStart;
            _gameCamera.OnScrollFinish -= _gameCamera_OnScrollFinish;
            _playerOne.OnDeath -= _playerOne_OnPlayerDeath;
            _headsUpDisplay.OnNewBossHealthBar -= _headsUpDisplay_OnNewBossHealthBar;
            if (_boss != null) _boss.OnBossDestroy -= _boss_OnBossDestroy;
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Collecting the cake ends the level at once with CakeCollected.
        /// </summary>
        private void _playerOne_OnCakeCollect(object sender, EventArgs e) {
            if (OnQuit != null) OnQuit(this, new LevelQuitEventArgs(LevelQuitEventArgs.QuitReason.CakeCollected));
        }

        /// <summary>
        /// A new boss health bar starts the introduction state and registers the boss, so its
        /// destruction can start the boss-death sequence.
        /// </summary>
        private void _headsUpDisplay_OnNewBossHealthBar(object sender, NewBossHealthBarEventArgs e) {
            _currentState = State.BossIntroduction;
            _bossIntroduction = e.BossIntroduction;
            _bossIntroduction.OnBossIntroductionFinish += _bossIntroduction_OnBossIntroductionFinish;
            _boss = e.Boss;
            _boss.OnBossDestroy += _boss_OnBossDestroy;
        }

        /// <summary>
        /// The handler is removed so this introduction object cannot reset the state again later.
        /// </summary>
        private void _bossIntroduction_OnBossIntroductionFinish(object sender, EventArgs e) {
            _currentState = State.Normal;
            _bossIntroduction.OnBossIntroductionFinish -= _bossIntroduction_OnBossIntroductionFinish;
        }

        /// <summary>
        /// The wait before the victory song comes from the boss event, and the handler and
        /// reference are cleared so only one boss-death sequence starts.
        /// </summary>
        private void _boss_OnBossDestroy(object sender, BossDestroyEventArgs e) {
            _currentState = State.BossDeath;
            _timer = e.WaitingTime;
            MediaPlayer.Stop();
            _boss.OnBossDestroy -= _boss_OnBossDestroy;
            _boss = null;
        }
    }
}
