// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// asks the Guide's storage selector for a device and reports the choice from Update, on the game thread.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using LGSE.Helpers;

namespace LGSE.Managers
{
    public class StorageDeviceManager : GameComponent
    {
        volatile bool deviceChosen;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        public StorageDevice Device { get; private set; }

        // Raised from Update once the selector has given a device.
        public event EventHandler DeviceSelected;

        public void PromptForDevice()
        {
            PlayerIndex player = GameHelper.ControllingPlayer ?? PlayerIndex.One;
            Guide.BeginShowStorageDeviceSelector(player, SelectorCompleted, null);
        }

        public override void Update(GameTime gameTime)
        {
            if (deviceChosen)
            {
                deviceChosen = false;
                if (DeviceSelected != null)
                {
                    DeviceSelected(this, EventArgs.Empty);
                }
            }
            base.Update(gameTime);
        }

        void SelectorCompleted(IAsyncResult result)
        {
            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
            if (device != null)
            {
                Device = device;
                deviceChosen = true;
            }
        }
    }
}
