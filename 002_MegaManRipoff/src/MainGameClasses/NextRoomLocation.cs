/*
 * Lists where a next room can lie: none, down, top-right, bottom-right.
 */
namespace MegaManRipoff.MainGameClasses
{
    public enum NextRoomLocation
    {
        None,
        Down,
        TopRight,
        BottomRight
    }
}
