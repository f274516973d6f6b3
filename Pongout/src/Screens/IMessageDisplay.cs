using Microsoft.Xna.Framework;

namespace Pongout.Screens
{
    /// <summary>
    /// An interface specifying a component that can be used to display a game's messages
    /// </summary>
    interface IMessageDisplay : IUpdateable, IDrawable
    {
        /// <summary>
        /// Shows the message for a set amount of time, e.g. effects can have varying lifetimes
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
