/*
 * Lists the four directions a scroll can move: up, down, left, right.
 */
namespace MegaManRipoff.MainGameClasses
{
    public enum ScrollDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
