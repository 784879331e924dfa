/*
 * Declares the handler signature for a death event, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void Death(object sender, EventArgs e);
}
