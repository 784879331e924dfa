/*
 * Declares the handler signature for choosing exit, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.TitleScreenClasses
{
    public delegate void ExitSelected(object sender, EventArgs e);
}
