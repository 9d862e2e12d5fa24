// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// this frame's and last frame's state of the four pads, and new-press tests.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LGSE.Helpers
{
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        // Pressed now and released in the last state. With no controlling player any pad counts,
        // and playerIndex says which one.
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewButtonPress(button, (PlayerIndex)i, out playerIndex))
                {
                    return true;
                }
            }
            playerIndex = PlayerIndex.One;
            return false;
        }
    }
}
