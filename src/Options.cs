/*
 * Runs the options menu of four entries: Sound, Music, Rumble and Back, in that order. Update
 * moves a selection index with either thumbstick or the D-pad of the controlling player and wraps
 * it around the ends. It raises Click with the index on A and returns to the main menu on B. Draw
 * relabels the first three entries from the current Settings flags on every frame, so the labels
 * follow any settings a Click handler changes. LoadContent must run before Update or Draw, since
 * both use the items and font it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LGSE;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class Options
    {
        List<MenuItems> menuItems = new List<MenuItems>();
        /// <summary>
        /// Raised with the selected index (0 Sound, 1 Music, 2 Rumble, 3 Back); a handler must be
        /// attached before A is pressed, because Update raises it without a null check.
        /// </summary>
        public event FiredEvent Click;
        public delegate void FiredEvent(object sender, Buttons button, int MenuItemId);

        SpriteFont font;
        MenuItems sfx;
        MenuItems music;
        MenuItems rumble;
        MenuItems back;

        /// <summary>
        /// Starts at 0 and is back within 0 to 3 at the end of each Update.
        /// </summary>
        int selectedIndex;

        public void LoadContent(Game game)
        {
            sfx = new MenuItems("Sound");
            menuItems.Add(sfx);

            music = new MenuItems("Music");
            menuItems.Add(music);

            rumble = new MenuItems("Rumble");
            menuItems.Add(rumble);

            back = new MenuItems("Back");
            menuItems.Add(back);

            font = game.Content.Load<SpriteFont>("Fonts/ArmyMenu");
        }

        public void Reset()
        {
            selectedIndex = 0;
        }

        public void Update(GameTime gameTime)
        {
            // Moves up only on the frame a stick first passes 0.35 while both sticks were below it
            // on the last frame, so holding the stick steps once instead of every frame.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y > 0.35f || Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y > 0.35f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y < 0.35f && Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y < 0.35f)
                {
                    selectedIndex --;
                }
            }

            // Same edge test downward: both sticks must have been above -0.35 on the last frame.
            if (Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y < -0.35f || Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y < -0.35f)
            {
                if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y > -0.35f)
                {
                    if (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y > -0.35f)
                    {
                        selectedIndex ++;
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

            //Stop the index from going out of bounds.
            if (selectedIndex < 0)
                selectedIndex = menuItems.Count - 1;
            // With four items, stepping up from 0 gives 3 and stepping down from 3 gives 0.
            if (selectedIndex > menuItems.Count - 1)
                selectedIndex = 0;

            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
            {
                Click(this, Buttons.A, selectedIndex);
            }

            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
            {
                Main.CurrentMenu = menu.Main;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();

            // Items are stacked from y = 133, one font line apart; with a LineSpacing of 30, the
            // third item (index 2) sits at 193.
            int index = 0;

            if (Settings.Music == true)
            {
                music.Name = "Music - On";
            }
            else
            {
                music.Name = "Music - Off";
            }

            if (Settings.Rumble == true)
            {
                rumble.Name = "Rumble - On";
            }
            else
            {
                rumble.Name = "Rumble - Off";
            }

            if (Settings.SFX == true)
            {
                sfx.Name = "SFX - On";
            }
            else
            {
                sfx.Name = "SFX - Off";
            }

            foreach (MenuItems menuItem in menuItems)
            {
                // Each entry gets a black lowercase shadow one pixel up and left. The selected
                // entry is drawn in white one pixel down and right, which widens the gap, and the
                // others are drawn in dark red at the base position.
                if (index == selectedIndex)
                {
                    spriteBatch.DrawString(font, menuItem.Name.ToLower(), new Vector2(100, 133 + font.LineSpacing * index) - new Vector2(1), Color.Black);
                    spriteBatch.DrawString(font, menuItem.Name, new Vector2(100, 133 + font.LineSpacing * index) + new Vector2(1), Color.White);
                }
                else
                {
                    spriteBatch.DrawString(font, menuItem.Name.ToLower(), new Vector2(100, 133 + font.LineSpacing * index) - new Vector2(1), Color.Black);
                    spriteBatch.DrawString(font, menuItem.Name, new Vector2(100, 133 + font.LineSpacing * index), new Color(127, 0, 0));
                }

                index++;
            }

            spriteBatch.End();
        }
    }
}
