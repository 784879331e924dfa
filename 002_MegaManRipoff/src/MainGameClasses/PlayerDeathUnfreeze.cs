/*
 * Declares the handler signature for a player death unfreeze, with EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void PlayerDeathUnfreeze(object sender, EventArgs e);
}
