/*
 * Declares the handler signature for events carrying NewBossHealthBarEventArgs data.
 */
namespace MegaManRipoff.MainGameClasses
{
    delegate void NewBossHealthBar(object sender, NewBossHealthBarEventArgs e);
}
