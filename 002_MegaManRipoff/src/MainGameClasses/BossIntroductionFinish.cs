/*
 * Declares the handler signature for a boss introduction finishing, with EventArgs.
 */
using System;

namespace MegaManRipoff.MainGameClasses
{
    public delegate void BossIntroductionFinish(object sender, EventArgs e);
}
