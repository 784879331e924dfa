using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Event arguments for the NewBossHealthBar event
    /// </summary>
    class NewBossHealthBarEventArgs : EventArgs
    {
        public BossIntroduction BossIntroduction { get; private set; }
        public IBoss Boss { get; private set; }

        /// <summary>
        /// Creates a new NewBossHealthBarEventArgs instance.
        /// </summary>
        /// <param name="bossIntroduction">The level's BossIntroduction instance</param>
        /// <param name="boss">The boss which the health bar displays</param>
        public NewBossHealthBarEventArgs(BossIntroduction bossIntroduction, IBoss boss)
        {
            this.BossIntroduction = bossIntroduction;
            this.Boss = boss;
        }
    }

    /// <summary>
    /// A class that manages drawing heads-up display (hud) items to the screen.
    /// </summary>
    class HeadsUpDisplay
    {
        private Level _level;
        private List<IHudComponent> _hudComponentsList;

        /// <summary>
        /// An event that triggers when a new boss health bar is requested.
        /// </summary>
        public event NewBossHealthBar OnNewBossHealthBar;

        /// <summary>
        /// Creates a new HUD instance.
        /// </summary>
        public HeadsUpDisplay(Level level)
        {
            _level = level;
            _hudComponentsList = new List<IHudComponent>();
        }

        /// <summary>
        /// Loads the required content to be shared by all instances of this class.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            HealthBar.LoadContent(content);
            TextDisplay.LoadContent(content);
            LivesCounter.LoadContent(content);
        }

        /// <summary>
        /// Adds a normal HealthBar instance to the HUD.
        /// </summary>
        public void AddNormalHealthBar(HealthyEntity healthyEntity, Vector2 position, Color colour)
        {
            _hudComponentsList.Add(new HealthBar(healthyEntity, position, colour, HealthBar.Design.Normal));
        }

        /// <summary>
        /// Adds a boss HealthBar instance to the HUD.
        /// </summary>
        /// <param name="bossIntroduction">The level's BossIntroduction instance</param>
        public void AddBossHealthBar(BossIntroduction bossIntroduction, HealthyEntity healthyEntity, Vector2 position, Color colour)
        {
            _hudComponentsList.Add(new HealthBar(healthyEntity, position, colour, HealthBar.Design.Boss));
            OnNewBossHealthBar(this, new NewBossHealthBarEventArgs(bossIntroduction, (IBoss)healthyEntity));
        }

        /// <summary>
        /// Removes a HealthBar instance from the HUD.
        /// </summary>
        public void RemoveHealthBar(HealthyEntity healthyEntity)
        {
            bool completed = false;
            int i = 0;
            while (i < _hudComponentsList.Count && !completed)
            {
                if (_hudComponentsList[i] is HealthBar)
                {
                    HealthBar comparativeHealthBar = (HealthBar)_hudComponentsList[i];
                    if (comparativeHealthBar.HealthyEntity == healthyEntity)
                    {
                        _hudComponentsList.RemoveAt(i);
                        completed = true;
                    }
                }
                i++;
            }
            if (!completed)
                throw new Exception("A matching health bar instance was not found.");
        }

        /// <summary>
        /// Adds a text display instance to the HUD.
        /// </summary>
        public void AddText(string text, Vector2 position)
        {
            _hudComponentsList.Add(new TextDisplay(text, position));
        }

        /// <summary>
        /// Adds a text display instance to the HUD with options for text/shadow colour.
        /// </summary>
        public void AddText(string text, Vector2 position, Color textColour, Color shadowColour)
        {
            _hudComponentsList.Add(new TextDisplay(text, position, textColour, shadowColour));
        }

        /// <summary>
        /// Adds a LivesCounter instance to the HUD.
        /// </summary>
        public void AddLivesCounter(Vector2 position)
        {
            _hudComponentsList.Add(new LivesCounter(position));
        }

        /// <summary>
        /// Draws all the components a part of this instance to the screen.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Components are drawn in the order they were added, so later ones appear on top.
            foreach (IHudComponent component in _hudComponentsList)
            {
                component.Draw(spriteBatch);
            }
        }
    }
}
