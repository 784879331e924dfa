using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MegaManRipoff.UI
{
    /// <summary>
    /// A list of MenuItems with a cursor. Up and Down move the cursor, Jump or Start chooses the
    /// item under it. A closable menu closes on Start instead.
    /// </summary>
    class Menu
    {
        private SpriteFont _font;
        private Texture2D _cursorTexture;
        private Vector2 _cursorOffset;
        private bool _closable;

        private List<MenuItem> _items;
        private int _cursorIndex;

        /// <summary>
        /// The item waiting for its delay to run out before it is selected, or null.
        /// </summary>
        private MenuItem _chosenItem;
        private int _delayTimer;

        #region Sound

        private static SoundEffect _selectionChangedSound; // the sound effect that plays when the cursor moves
        private static SoundEffect _selectedSound; // the sound effect that plays when an item is chosen

        #endregion

        /// <summary>
        /// Raised when a closable menu is closed with Start.
        /// </summary>
        public event Close OnClose;

        /// <summary>
        /// Creates a Menu object.
        /// </summary>
        /// <param name="font">The font the items are written in.</param>
        /// <param name="cursor">The cursor drawn beside the item under it.</param>
        /// <param name="cursorOffset">Where the cursor is drawn, from the item's position.</param>
        /// <param name="closable">Whether Start closes the menu instead of choosing.</param>
        public Menu(SpriteFont font, Texture2D cursor, Vector2 cursorOffset, bool closable)
        {
            _font = font;
            _cursorTexture = cursor;
            _cursorOffset = cursorOffset;
            _closable = closable;

            _items = new List<MenuItem>();
            _cursorIndex = 0;
        }

        #region Load Content

        public static void LoadContent(ContentManager content)
        {
            _selectionChangedSound = content.Load<SoundEffect>("Sounds\\Select");
            _selectedSound = content.Load<SoundEffect>("Sounds\\Selected");
        }

        #endregion

        /// <summary>
        /// Adds an item below the ones already added. The cursor starts on the first item.
        /// </summary>
        public void AddItem(MenuItem item)
        {
            _items.Add(item);
        }

        #region Update

        private void Choose(MenuItem item)
        {
            _selectedSound.Play();

            _chosenItem = item;
            _delayTimer = item.Delay;
        }

        private void HandleInput()
        {
            // The cursor wraps around from the last item to the first and back.
            if (InputHelper.IsUpPressed())
            {
                _cursorIndex = (_cursorIndex + _items.Count - 1) % _items.Count;

                _selectionChangedSound.Play();
            }
            else if (InputHelper.IsDownPressed())
            {
                _cursorIndex = (_cursorIndex + 1) % _items.Count;

                _selectionChangedSound.Play();
            }

            if (_closable && InputHelper.IsStartPressed())
            {
                _selectedSound.Play();

                if (OnClose != null)
                    OnClose(this, new EventArgs());
            }
            else if (InputHelper.IsJumpPressed() || InputHelper.IsStartPressed())
            {
                Choose(_items[_cursorIndex]);
            }
        }

        public void Update(GameTime gameTime)
        {
            // Once an item is chosen the menu takes no input until the item is selected.
            if (_chosenItem == null)
                HandleInput();

            if (_chosenItem != null)
            {
                // With a delay of 0 the item is selected in the same update it was chosen.
                if (_delayTimer <= 0)
                {
                    MenuItem item = _chosenItem;
                    _chosenItem = null;

                    item.Select();
                }
                else
                {
                    _delayTimer--;
                }
            }
        }

        #endregion

        #region Draw

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (MenuItem item in _items)
            {
                // The black copy offset by one pixel acts as a drop shadow behind the white text.
                spriteBatch.DrawString(_font, item.Text, item.Position + Vector2.One, Color.Black);
                spriteBatch.DrawString(_font, item.Text, item.Position, Color.White);
            }

            spriteBatch.Draw(_cursorTexture, _items[_cursorIndex].Position + _cursorOffset, Color.White);
        }

        #endregion
    }
}
