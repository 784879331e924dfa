namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Raised when a room scroll has finished.
    /// </summary>
    delegate void ScrollFinish(object sender, ScrollEventArgs e);
}
