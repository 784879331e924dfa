/*
 * Declares the handler signature for removing a bullet, carrying plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void BulletRemove(object sender, EventArgs e);
}
