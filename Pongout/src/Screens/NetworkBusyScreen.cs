#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Pongout.StateManager;
#endregion

namespace Pongout.Screens
{
    /// <summary>
    /// Message box shown while an asynchronous network operation runs. It takes no input; once the
    /// operation has completed it raises OperationCompleted and goes away.
    /// </summary>
    class NetworkBusyScreen : MessageBoxScreen
    {
        #region Fields

        IAsyncResult asyncResult;

        #endregion

        #region Events

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        #endregion

        #region Initialization

        public NetworkBusyScreen(IAsyncResult asyncResult)
            : base("Networking...", false)
        {
            this.asyncResult = asyncResult;
        }

        #endregion

        #region Update and Input

        /// <summary>
        /// Raises OperationCompleted once, on the first update after the operation completes;
        /// the screen is exiting from then on.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsExiting && asyncResult.IsCompleted)
            {
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));

                ExitScreen();
            }
        }

        /// <summary>
        /// The operation cannot be cancelled, so the box ignores input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }

        #endregion
    }
}
