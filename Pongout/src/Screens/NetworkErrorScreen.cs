using System;

namespace Pongout.Screens
{
    /// <summary>
    /// Message box telling the player why a network operation failed.
    /// </summary>
    class NetworkErrorScreen : MessageBoxScreen
    {
        /// <summary>
        /// Shows the exception's message, with no yes/no usage text.
        /// </summary>
        public NetworkErrorScreen(Exception exception)
            : base(exception.Message, false)
        {
        }
    }
}
