/*
 * Declares the handler signature for collecting a cake, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void CakeCollect(object sender, EventArgs e);
}
