/*
 * Shows the pause window with two entries, Back to Game and Back to Menu, selected with either
 * thumbstick or the D-pad of the controlling player. Update reads input before the base window
 * updates. A or B raises Click with the pressed button and the selected index, leaving the
 * response to the subscriber. Reset moves the highlight back to the first entry.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class Pause : Window
    {
        int selectedIndex = 0;

        public Pause()
            : base(backgroundColor.black)
        {
            this.Header = "Pause";

            // Field initialisers run before this constructor body, so both items and the list
            // already exist here. List order sets the indices Click reports: 0 for Back to Game
            // and 1 for Back to Menu.
            menuItems.Add(backGame);
            menuItems.Add(backMenu);
        }

        public void Reset()
        {
            selectedIndex = 0;
        }

        #region Events
        public delegate void FiredEvent(object sender, Buttons button, int MenuItemId);
        public event FiredEvent Click;
        #endregion

        MenuItems backGame = new MenuItems("Back to Game");
        MenuItems backMenu = new MenuItems("Back to Menu");

        List<MenuItems> menuItems = new List<MenuItems>();

        private void UpdateInput(GameTime gameTime)
        {
            // A stick move counts only on the frame it first passes 0.35 while both sticks were
            // inside that threshold the frame before. Holding a stick therefore steps one entry,
            // not one per frame. Pushing up lowers the index toward the top entry.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y > 0.35f || Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y > 0.35f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y < 0.35f && Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y < 0.35f)
                    selectedIndex--;
            }
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y < -0.35f || Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y < -0.35f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y > -0.35f && Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y > -0.35f)
                    selectedIndex++;
            }

            if (Main.Input.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer))
            {
                selectedIndex++;
            }
            if (Main.Input.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer))
            {
                selectedIndex--;
            }

            // The selection is clamped, not wrapped, so pressing down on the last entry keeps it
            // there.
            if (selectedIndex < 0)
                selectedIndex = 0;
            if (selectedIndex > menuItems.Count - 1)
                selectedIndex = menuItems.Count - 1;

            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
            {
                Click(this, Buttons.A, selectedIndex);
            }
            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
            {
                Click(this, Buttons.B, selectedIndex);
            }
        }

        public override void Update(GameTime gameTime)
        {
            UpdateInput(gameTime);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            base.Draw(gameTime, spriteBatch);

            int i = 0;

            foreach (MenuItems item in menuItems)
            {
                if (selectedIndex == i)
                {
                    // Each name is centred in the window's width and stacked 60 pixels apart,
                    // starting 100 below the window's position, so the second item sits at 160.
                    // The selected item is drawn white and the rest grey.
                    spriteBatch.DrawString(headerDesc, item.Name, pos + new Vector2(size.Width / 2 - headerDesc.MeasureString(item.Name).X / 2, 100 + 60 * i), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(headerDesc, item.Name, pos + new Vector2(size.Width / 2 - headerDesc.MeasureString(item.Name).X / 2, 100 + 60 * i), Color.Gray);
                }

                i++;
            }

            spriteBatch.End();
        }
    }
}
