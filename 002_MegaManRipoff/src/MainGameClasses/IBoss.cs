/*
 * Requires a boss to expose an event raised through BossDestroy handlers.
 */
namespace MegaManRipoff.MainGameClasses
{
    interface IBoss
    {
        event BossDestroy OnBossDestroy;
    }
}
