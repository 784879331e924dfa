namespace MegaManRipoff
{
    /// <summary>
    /// Handler signature for a game state asking to quit.
    /// </summary>
    public delegate void GameStateQuit(object sender, GameStateQuitEventArgs e);
}
