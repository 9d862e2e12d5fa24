// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices.Guide: never visible, every prompt completes at
// once; the game stays in trial mode unless a test sets SimulateTrialMode to false.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // Default true here (false in XNA): the marketplace buys nothing, so only a test makes it false.
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// This opens nothing here, while XNA shows the marketplace.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// No sign-in pane is shown here, unlike XNA, so the signed-in profiles stay as they are.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            // This only prints to standard error and completes at once with a null result, while
            // XNA shows the box and waits for a button.
            Console.Error.WriteLine(title + ": " + text);
            return Complete(null, callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(StorageFolder()), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Result;
        }

        private static string StorageFolder()
        {
            string folder = Environment.GetEnvironmentVariable("XNA_STORAGE_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "XnaStorage");
            }
            return folder;
        }

        private static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(value, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private class CompletedResult : IAsyncResult
        {
            public readonly object Result;
            private readonly object state;

            public CompletedResult(object result, object state)
            {
                Result = result;
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
