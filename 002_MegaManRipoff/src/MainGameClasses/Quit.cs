/*
 * Declares the handler signature for quit events carrying LevelQuitEventArgs data.
 */
namespace MegaManRipoff.MainGameClasses
{
    public delegate void Quit(object sender, LevelQuitEventArgs e);
}
