namespace Pongout.AI
{
    /// <summary>
    /// The actions an AI player has lined up. AIPlayer keeps a field of this type that nothing
    /// fills yet, so it has no members.
    /// </summary>
    public class PlayerActions
    {
    }
}
