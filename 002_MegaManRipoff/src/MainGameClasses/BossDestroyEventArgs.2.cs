namespace MegaManRipoff.MainGameClasses
{
    /// <summary>
    /// Handler signature raised when a boss is destroyed.
    /// </summary>
    public delegate void BossDestroy(object sender, BossDestroyEventArgs e);
}
