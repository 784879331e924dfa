/*
 * A menu entry with text, a position and an optional delay that raises OnSelected when Select is
 * called. The four-argument constructor chains to the three-argument one and then sets Delay,
 * which otherwise stays 0.
 */
using System;
using Microsoft.Xna.Framework;

namespace MegaManRipoff.UI
{
    class MenuItem
    {
        private Menu _menu;

        public string Text
        { get; set; }

        public Vector2 Position
        { get; private set; }

        public int Delay
        { get; private set; }

        public event Selected OnSelected;

        public MenuItem(Menu menu, string text, Vector2 position)
        {
            _menu = menu;

            Text = text;
            Position = position;
        }

        public MenuItem(Menu menu, string text, Vector2 position, int delay)
            : this(menu, text, position)
        {

            Delay = delay;
        }

        public void Select()
        {
            // With no subscribers, Select does nothing.
            if (OnSelected != null)
                OnSelected(this, new EventArgs());
        }
    }
}
