/*
 * Runs the main menu: it builds a list of labelled items, moves a selection through them with the
 * controlling player's sticks or D-pad, and reports A and B presses through Click along with the
 * selected index. Purchase is listed only in trial mode, and Update removes it once the game is no
 * longer a trial. LoadContent must run before Draw, and Click needs a subscriber before Update
 * runs, since a press invokes it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using AvatarOnslaught;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarOnslaught
{
    /// <summary>
    /// Holds a display label only; items are identified by their position in the list.
    /// </summary>
    public class MenuItems
    {
        public String Name;
        
        public MenuItems(String name)
        {
            Name = name;
        }
    }

    class Menu
    {
        /// <summary>
        /// MenuItemId is the item's current index, not a fixed id. For example, Options is 3 in
        /// trial mode but becomes 2 once Purchase is removed.
        /// </summary>
        public delegate void FiredEvent(object sender, Buttons button, int MenuItemId);
        public event FiredEvent Click;

        SpriteFont font;

        List<MenuItems> menuItems = new List<MenuItems>();
        MenuItems play;
        MenuItems scoreboard;

        MenuItems purchase;

        MenuItems options;
        MenuItems help;
        MenuItems games;
        MenuItems credits;
        MenuItems exit;

        /// <summary>
        /// Kept within 0 to Count minus 1 by the wrap-around at the end of UpdateInput.
        /// </summary>
        int selectedIndex = 0;

        public Menu()
        {
            play = new MenuItems("Play");
            menuItems.Add(play);

            scoreboard = new MenuItems("Scoreboard");
            menuItems.Add(scoreboard);

            // In trial mode the menu has 8 items with Purchase at index 2; otherwise it has 7.
            if (Guide.IsTrialMode)
            {
                purchase = new MenuItems("Purchase");
                menuItems.Add(purchase);
            }

            options = new MenuItems("Options");
            menuItems.Add(options);

            help = new MenuItems("Help");
            menuItems.Add(help);

            games = new MenuItems("Games");
            menuItems.Add(games);

            credits = new MenuItems("Credits");
            menuItems.Add(credits);

            exit = new MenuItems("Exit");
            menuItems.Add(exit);


        }

        public void LoadContent(Microsoft.Xna.Framework.Game game)
        {
            font = game.Content.Load<SpriteFont>("Fonts/ArmyMenu");
        }

        void UpdateInput(GameTime gameTime)
        {
            // Moves up once per push: when either stick rises past 0.35, and only if both were
            // below 0.35 last frame. For example, going from 0.1 to 0.5 steps once, and holding at
            // 0.5 does not repeat.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y > 0.35f ||
                Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > 0.35f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y < 0.35f &&
                    Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < 0.35f)
                {
                    selectedIndex--;
                }
            }
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y < -0.35f ||
                Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < -0.35f)
            {
                // Moving down mirrors the up rule: both sticks must have been above -0.35 last
                // frame.
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y > -0.35f)
                {
                    if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > -0.35f)
                    {
                        selectedIndex++;
                    }
                }


            
            }
            if (Main.Input.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer))
            {
                selectedIndex++;
            }

            if (Main.Input.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer))
            {
                selectedIndex--;
            }

            // Wraps around at both ends. With 7 items, -1 becomes 6 and 7 becomes 0.
            if (selectedIndex < 0)
            {
                selectedIndex = menuItems.Count - 1;
            }
            if (selectedIndex > menuItems.Count - 1)
            {
                selectedIndex = 0;
            }

            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
            {
                // Invoke on an event with no subscribers throws NullReferenceException.
                Click.Invoke(this, Buttons.A, selectedIndex);
            }

            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
            {
                Click.Invoke(this, Buttons.B, selectedIndex);
            }

        }

        public void Update(GameTime gameTime)
        {
            UpdateInput(gameTime);

            if (!Guide.IsTrialMode)
            {
                // The items after Purchase shift up by one, and selectedIndex is left unchanged,
                // so it may now point at the next item.
                if (menuItems.Contains(purchase))
                {
                    menuItems.Remove(purchase);
                }

            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Items are laid out from y = 133, one font line apart. For example, with a
            // LineSpacing of 40, item 2 is drawn at y = 213.
            spriteBatch.Begin();


            int counter = 0;
          
           
            foreach (MenuItems menuItem in menuItems)
            {
                
                if (counter == selectedIndex)
                {
                    // The black lowercase copy, shifted up-left by one pixel, acts as a shadow.
                    // The selected item is drawn white and shifted down-right, so it appears
                    // raised.
                    spriteBatch.DrawString(font, menuItem.Name.ToLower(), new Vector2(100, 133 + (font.LineSpacing * (counter)))- new Vector2(1), Color.Black);
                    spriteBatch.DrawString(font, menuItem.Name, new Vector2(100, 133 + (font.LineSpacing * (counter))) + new Vector2(1), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(font, menuItem.Name.ToLower(), new Vector2(100, 133 + (font.LineSpacing * (counter)))- new Vector2(1), Color.Black);
                    // Unselected items are drawn dark red at the unshifted position.
                    spriteBatch.DrawString(font, menuItem.Name, new Vector2(100, 133 + (font.LineSpacing * (counter))), new Color(127, 0, 0));
                }
                counter++;

            }

            spriteBatch.End();
        }

    }
}
