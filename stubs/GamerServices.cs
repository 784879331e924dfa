// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have and
// no package serves: only the namespace the programs' using lines name, and the difficulty enum
// that 002_MegaManRipoff reads.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// How hard a game is played.
    /// </summary>
    public enum GameDifficulty
    {
        Easy,
        Normal,
        Hard
    }
}
