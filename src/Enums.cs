/*
 * Declares the shared enumerations for enemy kinds, enemy and player animation choices, menu
 * screens and top-level game states, plus an interface for a component that both updates and draws
 * and shows messages.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarOnslaught
{


    public enum EnemyType
    {
        soldier,
        runner,
        cannon,
        grenader
    }

    public enum EnemyAnimation
    {
      Walk,
      Run,
      Throw,
      Faint
    }

    public enum Animation
    {
        Throw,
        StrafeLeft,
        StrafeRight,
        Faint,
    }

    public enum menu
    {
        Main,
        Play,
        Scoreboard,
        Purchase,
        Options,
        Help,
        Games,
        Credits,
        Exit
    }

    public enum GameState
    {
        Loading,
        Start,
        Menu,
        Gameplay,
        Exit
    }

    /// <summary>
    /// Both ShowMessage overloads take extra params arguments with the message; the second also
    /// takes the Color to show it in.
    /// </summary>
    public interface ILiveMessageDisplay : IDrawable, IUpdateable
    {
        void ShowMessage(string message, params object[] parameters);
        void ShowMessage(string message, Color color, params object[] parameters);
    } 
}
