/*
 * Declares the handler signature for healing finishing, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void FinishHealing(object sender, EventArgs e);
}
