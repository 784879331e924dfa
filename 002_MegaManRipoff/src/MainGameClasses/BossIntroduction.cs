using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace MegaManRipoff.MainGameClasses
{
  /// <summary>
  /// A class that animates the introduction to the boss battle:
  /// 
  /// After the music has finished fading out, the boss's health bar is filled quickly (after a short delay).
  /// Once the health bar is full (and the player has had a chance to read the bars, the boss can move, attack
  /// and is hurtable.
  /// </summary>
  class BossIntroduction
  {
    private const int WaitingBeforeHealingDuration = 60;
    private const int HealingGapDuration = 4;

    private Room _room;
    private HealthyEntity _boss;
    private State _currentState;
    private int _waitingBeforeHealingTimer;
    private int _healingGapTimer;

    private static SoundEffect _healing; // the healing sound

    #region Events

    public event BossIntroductionFinish OnBossIntroductionFinish; // an event that's raised when the boss battle introduction is complete

    #endregion

    public BossIntroduction(Room room, HealthyEntity boss)
    {
      // assign the room to a variable
      _room = room;
      _boss = boss;
      // Health starts at zero so that the health bar can be filled back up during the
      // introduction.
      _boss.Health = 0; // prevent the boss from hurting the player by assigning its health to 0

      // add a heads up display to the room
      _room.HeadsUpDisplay.AddBossHealthBar(this, boss, new Vector2(_room.Camera.Area.Width - 21, 8), Color.White);
    }

    public static void LoadContent(ContentManager content) // load the healing sound
    {
      _healing = content.Load<SoundEffect>("Sounds\\Healing");
    }

    /// <summary>
    /// Until this is called the state stays at its default, WaitingForMusicFade, which Update
    /// ignores, so nothing happens.
    /// </summary>
    public void StartHealing() // to be called by the room after the music has finished fading
    {
      // initialize the animation
      _currentState = State.WaitingBeforeHealing;
      // At one tick per update this gives a pause of 60 updates before the first point of health
      // is added.
      _waitingBeforeHealingTimer = WaitingBeforeHealingDuration;
    }

    private void WaitingBeforeHealing()
    {
      // if the waiting timer has finished, go to the next step
      if (--_waitingBeforeHealingTimer <= 0)
        _currentState = State.Healing;
    }

    private void Healing()
    {
      // if the healing timer has finished, give health to the boss
      if (--_healingGapTimer <= 0)
      {
        // The finish event is raised only when health exactly equals the maximum; health rises by
        // one each step, so it cannot skip past it.
        if (_boss.Health == _boss.MaxHealth)
        {
          // trigger the boss battle introduction finish event (ends introduction)
          OnBossIntroductionFinish(this, new EventArgs());
        }
        else
        {
          _boss.Health += 1; // give one health
          _healing.Play(); // play the healing sound

          // One point every 4 updates, so a boss with a maximum of 28 takes about 112 updates to
          // fill.
          _healingGapTimer = HealingGapDuration; // reset the healing gap timer
        }
      }
    }

    #region Update

    public void Update()
    {
      switch (_currentState)
      {
        case State.WaitingBeforeHealing:
          WaitingBeforeHealing();

          break;
        case State.Healing:
          Healing();

          break;
      }
    }

    #endregion

    private enum State
    {
      WaitingForMusicFade,
      WaitingBeforeHealing,
      Healing
    }
  }
}
