namespace Pongout.StateManager
{
    /// <summary>
    /// the possible states for a game
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// TransitionOn is the first member, so it is the default value.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
