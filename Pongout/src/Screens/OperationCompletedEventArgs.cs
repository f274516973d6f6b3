using System;

namespace Pongout.Screens
{
    /// <summary>
    /// EventArgs carrying the result of an asynchronous operation.
    /// </summary>
    class OperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult asyncResult;
        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
            set { asyncResult = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="asyncResult">IAsyncResult object</param>

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            // Stored as given, with no null check, so handlers get whatever the caller passed.
            this.asyncResult = asyncResult;
        }
    }
}
