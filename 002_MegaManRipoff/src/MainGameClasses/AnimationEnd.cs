/*
 * Declares the handler signature for an animation-end event with plain EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void AnimationEnd(object sender, EventArgs e);
}
