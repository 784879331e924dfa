/*
 * Declares the handler signature for a selection event, carrying plain EventArgs.
 */
using System;
namespace MegaManRipoff.UI
{
    public delegate void Selected(object sender, EventArgs e);
}
