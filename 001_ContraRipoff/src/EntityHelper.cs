/*
 * Off-screen test called by Bullet.Update; it returns false for every input.
 */
using Microsoft.Xna.Framework;

namespace ContraRipoff
{
    class EntityHelper
    {
        public static bool IsOffScreen(Level level, Vector2 position)
        {
            return false;
        }
    }
}
