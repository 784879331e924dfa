/*
 * Declares the handler signature for healing starting, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void StartHealing(object sender, EventArgs e);
}
