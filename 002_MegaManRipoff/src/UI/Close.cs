/*
 * Declares the handler signature for a close event, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.UI
{
    public delegate void Close(object sender, EventArgs e);
}
