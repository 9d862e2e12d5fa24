// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// the message display service that the score pop-up component provides.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE
{
    public interface IMessageDisplay : IDrawable, IUpdateable
    {
        void ShowMessage(string message, params object[] parameters);
        void ShowMessage(string message, Color color, params object[] parameters);
    }
}
