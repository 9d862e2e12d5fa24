/*
 * Shows a five-row upgrade window where the controlling player's gamepad moves a highlight over
 * the stats held in LevelUps and spends one point on the chosen stat. Update reads thumbstick,
 * D-pad and A presses only while added is false. A successful point sets added, which freezes the
 * selection and switches the footer pulse. A later Start press then hides the window and raises
 * isComplete for the caller to read. In trial mode a stat may not rise past 2: the point is undone
 * and the purchase popup is shown instead. ResetMenu clears this state so the window can be shown
 * again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class LevelUpMenu : Window
    {
        public bool isEnabled;
        /// <summary>
        /// Textures for the row pips (spotFull drawn over spotEmpty), the selection arrows, the add
        /// icon and the footer divider.
        /// </summary>
        Texture2D dottedLine, spotFull, spotEmpty, upArrow, downArrow, add;
        /// <summary>
        /// Pulsing footer images: levelUp is drawn while a point is unspent, nextLevel once added
        /// is set.
        /// </summary>
        Pulse levelUp, nextLevel;
        /// <summary>
        /// isVisible gates both Update and Draw. added means the point for this level is spent or
        /// nothing is left to raise. isComplete is set only by the Start press after that.
        /// </summary>
        public bool isVisible, added, isComplete;

        SoundEffect menuSwoosh, click, error;
        PurchasePopup purchase;

        /// <summary>
        /// Row under the highlight: 0 running speed, 1 balloon speed, 2 rate of fire, 3 reload
        /// time, 4 ammo. Update wraps it within 0..4.
        /// </summary>
        int selectedIndex = 0;

        public LevelUpMenu()
            : base(backgroundColor.black)
        {
            this.Header = "Level Up";
            // Draw places the footer and the divider relative to size.Height, so they move if this
            // size changes.
            this.size = new Size(533, 333);

        }

        /// <summary>
        /// Full reset for a new showing: it also hides the window and clears isComplete, so the
        /// caller won't see the previous completion.
        /// </summary>
        public void ResetMenu()
        {
            selectedIndex = 0;
            added = false;
            isVisible = false;
            isComplete = false;
        }

        /// <summary>
        /// Lighter reset that returns the highlight to the top row and allows spending again,
        /// without touching visibility or isComplete.
        /// </summary>
        public void Reset()
        {
            selectedIndex = 0;
            added = false;
        }

        public override void LoadContent(Game game)
        {
            dottedLine = game.Content.Load<Texture2D>("Menu/DottedLine");
            spotFull = game.Content.Load<Texture2D>("Menu/Selected");
            spotEmpty = game.Content.Load<Texture2D>("Menu/Black");
            add = game.Content.Load<Texture2D>("Menu/add");

            upArrow = game.Content.Load<Texture2D>("Menu/up");
            downArrow = game.Content.Load<Texture2D>("Menu/down");

            levelUp = new Pulse(game, "Menu/LevelUp", TimeSpan.FromSeconds(1f), 0.9f, 1f);
            nextLevel = new Pulse(game, "Menu/Continue", TimeSpan.FromSeconds(1f), 0.9f, 1f);

            menuSwoosh = game.Content.Load<SoundEffect>("SFX/Menu/ScrollE");
            click = game.Content.Load<SoundEffect>("SFX/Menu/UI_Clicks17");
            error = game.Content.Load<SoundEffect>("SFX/Menu/UIerror2");

            // The popup loads its own content here. Update and Draw forward to it every frame
            // while this window is visible.
            purchase = new PurchasePopup();
            purchase.LoadContent(game);
            base.LoadContent(game);
        }
        public override void Update(GameTime gameTime)
        {
            // A hidden window does no input handling and no child updates, including the popup.
            if (!isVisible)
                return;

            if (!added)
            {
                #region Check Input
                // Edge-triggered: moves up only on the frame either stick first passes 0.35 after
                // both were below it on the previous frame, so holding the stick moves just one
                // row.
                if ((Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y > .35 ||
                    Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > .35) &&
                    (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y < .35 &&
                     Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < .35 ))
                {
                    selectedIndex--;
                    if (Settings.SFX)
                        menuSwoosh.Play();
                    
                }

                // Mirror of the upward check using -0.35, moving the highlight down one row per
                // push.
                if ((Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y < -.35 ||
                    Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y < -.35) &&
                    (Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Right.Y > -.35 &&
                     Main.Input.LastGamePadStates[(int)GameHelper.ControllingPlayer.Value].ThumbSticks.Left.Y > -.35))
                {
                    selectedIndex++;
                    if (Settings.SFX)
                        menuSwoosh.Play();
                }

                if (Main.Input.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer.Value))
                {
                    selectedIndex++;
                    if (Settings.SFX)
                        menuSwoosh.Play();
                }

                if (Main.Input.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer.Value))
                {
                    if (Settings.SFX)
                        menuSwoosh.Play();
                    selectedIndex--;
                }

                // Wraps the selection: stepping up from row 0 gives -1, which becomes 4; stepping
                // down from 4 gives 5, which becomes 0.
                if (selectedIndex < 0)
                    selectedIndex = 4;

                if (selectedIndex > 4)
                    selectedIndex = 0;

                if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value))
                {
                    // Every case follows the same pattern on its own LevelUps counter. Below 5 it
                    // spends the point and plays the click; at 5 it only plays the error sound and
                    // leaves added false.
                    switch (selectedIndex)
                    {
                        case 0:
                            if (LevelUps.RunningSpeed < 5)
                            {
                                added = true;
                                LevelUps.RunningSpeed++;

                                if (Settings.SFX)
                                    this.click.Play();


                                // Trial cap example: RunningSpeed 2 becomes 3 above, then drops
                                // back to 2 here. The popup opens and added returns to false, so
                                // the player can still pick another row; the click has already
                                // played.
                                if (Guide.IsTrialMode && LevelUps.RunningSpeed > 2)
                                {
                                    LevelUps.RunningSpeed--;
                                    purchase.isVisible = true;
                                    added = false;
                                }
                                
                               

                            }
                            else
                            {
                                if (Settings.SFX)
                                    error.Play();
                            }
                            break;

                        case 1:
                            if (LevelUps.BalloonSpeed < 5)
                            {
                                added = true;
                                LevelUps.BalloonSpeed++;

                                if (Settings.SFX)
                                    this.click.Play();

                                if (Guide.IsTrialMode && LevelUps.BalloonSpeed > 2)
                                {
                                    LevelUps.BalloonSpeed--;
                                    purchase.isVisible = true;
                                    added = false;
                                }
                               

                            }
                            else
                            {
                                if (Settings.SFX)
                                    error.Play();
                            }
                            break;

                        case 2:
                            if (LevelUps.RateOfFire < 5)
                            {
                                added = true;
                                LevelUps.RateOfFire++;

                                if (Settings.SFX)
                                    this.click.Play();

                                if (Guide.IsTrialMode && LevelUps.RateOfFire > 2)
                                {
                                    LevelUps.RateOfFire--;
                                    purchase.isVisible = true;
                                    added = false;
                                }
                                

                            }
                            else
                            {
                                if (Settings.SFX)
                                    error.Play();
                            }
                            break;

                        case 3:
                            if (LevelUps.ReloadTime < 5)
                            {
                                added = true;
                                LevelUps.ReloadTime++;

                                if (Settings.SFX)
                                    this.click.Play();

                                if (Guide.IsTrialMode && LevelUps.ReloadTime > 2)
                                {
                                    LevelUps.ReloadTime--;
                                    purchase.isVisible = true;
                                    added = false;
                                }
                                

                            }
                            else
                            {
                                if (Settings.SFX)
                                    error.Play();
                            }
                            break;
                        case 4:
                            if (LevelUps.Ammo < 5)
                            {
                                added = true;
                                LevelUps.Ammo++;

                                if (Settings.SFX)
                                    this.click.Play();

                                if (Guide.IsTrialMode && LevelUps.Ammo > 2)
                                {
                                    LevelUps.Ammo--;
                                    purchase.isVisible = true;
                                    added = false;
                                }
                                

                            }
                            else
                            {
                                if (Settings.SFX)
                                    error.Play();
                            }
                            break;
                    }

                }







                #endregion
            }
            else
            {
                // Once a point is spent, all input is ignored except Start, which closes the
                // window and flags completion.
                if (Main.Input.IsNewButtonPress(Buttons.Start, GameHelper.ControllingPlayer.Value))
                {
                    isVisible = false;
                    isComplete = true;
                }
            }

            // With every stat at 5 there is nothing left to buy, so added is forced on. Without
            // this, added stays false and the Start branch is never reached.
            if (LevelUps.Ammo == 5 &&
                LevelUps.BalloonSpeed == 5 &&
                LevelUps.RateOfFire == 5 &&
                LevelUps.ReloadTime == 5 &&
                LevelUps.RunningSpeed == 5)
                added = true;



            // Children keep updating after added is set, so the popup and the pulses keep
            // animating.
            purchase.Update(gameTime);

            levelUp.Update(gameTime);
            nextLevel.Update(gameTime);
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible)
                return;
            base.Draw(gameTime, spriteBatch);


            // Highlight bar is 506 pixels wide (533 - 27) at y = 80 + 34 per row, so row 2 sits at
            // 148. It is hidden once the point is spent.
            if (!added) spriteBatch.Draw(white, pos + new Vector2(13, 80 + (selectedIndex * 34)), new Rectangle(0, 0, size.Width - 27, 33), blue);

            // Labels are right-aligned to x = 267 by subtracting their measured width, and spaced
            // one font line apart.
            spriteBatch.DrawString(headerDesc, "Running Speed", this.pos + new Vector2(267 - (headerDesc.MeasureString("Running Speed").X), 80), Color.White);
            spriteBatch.DrawString(headerDesc, "Balloon Speed", this.pos + new Vector2(267 - (headerDesc.MeasureString("Balloon Speed").X), 80 + (headerDesc.LineSpacing)), Color.White);
            spriteBatch.DrawString(headerDesc, "Rate of Fire", this.pos + new Vector2(267 - (headerDesc.MeasureString("Rate of Fire").X), 80 + (headerDesc.LineSpacing * 2)), Color.White);
            spriteBatch.DrawString(headerDesc, "Reload Speed", this.pos + new Vector2(267 - (headerDesc.MeasureString("Reload Speed").X), 80 + (headerDesc.LineSpacing * 3)), Color.White);
            spriteBatch.DrawString(headerDesc, "Ammo", this.pos + new Vector2(267 - (headerDesc.MeasureString("Ammo").X), 80 + (headerDesc.LineSpacing * 4)), Color.White);



            // For each of the five slots, every row gets an empty pip, then a full pip on top when
            // that stat exceeds the slot index. A stat of 3 fills slots 0, 1 and 2. Slots start at
            // x = 293 and step by the pip width plus 8.
            for (int i = 0; i < 5; i++)
            {
                spriteBatch.Draw(spotEmpty, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85), Color.White);
                spriteBatch.Draw(spotEmpty, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing)), Color.White);
                spriteBatch.Draw(spotEmpty, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 2)), Color.White);
                spriteBatch.Draw(spotEmpty, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 3)), Color.White);
                spriteBatch.Draw(spotEmpty, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 4)), Color.White);

                if (LevelUps.RunningSpeed > i)
                    spriteBatch.Draw(spotFull, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85), Color.White);
                if (LevelUps.BalloonSpeed > i)
                    spriteBatch.Draw(spotFull, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing)), Color.White);
                if (LevelUps.RateOfFire > i)
                    spriteBatch.Draw(spotFull, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 2)), Color.White);
                if (LevelUps.ReloadTime > i)
                    spriteBatch.Draw(spotFull, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 3)), Color.White);
                if (LevelUps.Ammo > i)
                    spriteBatch.Draw(spotFull, this.pos + new Vector2(293 + (i * (spotEmpty.Width + 8)), 85 + (headerDesc.LineSpacing * 4)), Color.White);
            }

            // Arrows and the add icon appear only while a point can still be spent. The add icon
            // is left out for a row already at 5.
            if (!added)
            {
                spriteBatch.Draw(upArrow, this.pos + new Vector2(20, 84 + (selectedIndex * 34)), Color.White);
                spriteBatch.Draw(downArrow, this.pos + new Vector2(20, 98 + (selectedIndex * 34)), Color.White);
                switch (selectedIndex)
                {
                    case 0:
                        if (LevelUps.RunningSpeed < 5)
                            spriteBatch.Draw(add, this.pos + new Vector2(490, 85 + (selectedIndex * 34)), Color.White);
                        break;

                    case 1:
                        if (LevelUps.BalloonSpeed < 5)
                            spriteBatch.Draw(add, this.pos + new Vector2(490, 85 + (selectedIndex * 34)), Color.White);
                        break;

                    case 2:
                        if (LevelUps.RateOfFire < 5)
                            spriteBatch.Draw(add, this.pos + new Vector2(490, 85 + (selectedIndex * 34)), Color.White);
                        break;

                    case 3:
                        if (LevelUps.ReloadTime < 5)
                            spriteBatch.Draw(add, this.pos + new Vector2(490, 85 + (selectedIndex * 34)), Color.White);
                        break;

                    case 4:
                        if (LevelUps.Ammo < 5)
                            spriteBatch.Draw(add, this.pos + new Vector2(490, 85 + (selectedIndex * 34)), Color.White);
                        break;
                }
            }

            // The footer pulse sits at (440, 300) inside the window, since size.Height is 333.
            if (added)
                nextLevel.Draw(gameTime, spriteBatch, this.pos + new Vector2(440, size.Height - 33));
            else
                levelUp.Draw(gameTime, spriteBatch, this.pos + new Vector2(440, size.Height - 33));

            // The divider at y = 266 uses a source rectangle 466 pixels wide (533 - 67) from the
            // dotted-line texture.
            spriteBatch.Draw(dottedLine, this.pos + new Vector2(33, size.Height - 67), new Rectangle(0, 0, size.Width - 67, dottedLine.Height), Color.White);

            // The popup is drawn last so it overlays the menu.
            purchase.Draw(gameTime,spriteBatch);
        }
    }
}
