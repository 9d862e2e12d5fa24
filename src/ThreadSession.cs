using System;
using Microsoft.Xna.Framework;

namespace AvatarOnslaught
{
    /// <summary>
    /// Watches one asynchronous operation. Update, called each frame, raises OperationCompleted
    /// once, on the first call after the operation has completed.
    /// </summary>
    public class ThreadSession
    {
        IAsyncResult asyncResult;
        bool isFinished = false;

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        public ThreadSession(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }

        public void Update(Game game)
        {
            if (isFinished || !asyncResult.IsCompleted)
                return;

            isFinished = true;

            if (OperationCompleted != null)
                OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
        }
    }

    /// <summary>
    /// Carries the completed operation's result, for the matching End call.
    /// </summary>
    public class OperationCompletedEventArgs : EventArgs
    {
        IAsyncResult asyncResult;

        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
        }

        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }
    }
}
