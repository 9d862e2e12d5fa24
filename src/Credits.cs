/*
 * Shows the credits screen: two avatars built from stored description files stand on either side
 * of a full-screen credits image, and A or B returns to the main menu. LoadContent must run first,
 * since it creates both avatars and the texture. Update then re-pins each avatar's pose every
 * frame before advancing its animation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System.IO;
using Microsoft.Xna.Framework.Content;

using LGSE;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Helpers;

namespace AvatarOnslaught
{
    class Credits
    {
        CreditsAvatar gamerAlpha;
        CreditsAvatar gamerBravo;

        Texture2D credits;

        public void LoadContent(Game game)
        {
            gamerAlpha = new CreditsAvatar(LoadCustomAvatar("Content/GamerAlpha.txt").Description, AvatarAnimationPreset.MaleIdleLookAround);
            gamerBravo = new CreditsAvatar(LoadCustomAvatar("Content/GamerBravo.txt").Description, AvatarAnimationPreset.Stand3);

            credits = game.Content.Load<Texture2D>("Menu/Credits/Credits");
        }

        public void Update(GameTime gameTime)
        {
            if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer))
            {
                Main.CurrentMenu = menu.Main;
            }
            if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer))
            {
                Main.CurrentMenu = menu.Main;
            }

            // Poses are reassigned every frame, so anything else that moves these avatars is
            // overwritten. The yaws 220 and 160 mirror each other around 180.
            gamerAlpha.Rotation.Y = 220;
            gamerAlpha.Position.X = -5.5650463f;
            gamerAlpha.Position.Z = -5.250219f;
            gamerAlpha.Position.Y = 1.05f;

            gamerBravo.Rotation.Y = 160;
            gamerBravo.Position.X = 6.365046f;
            gamerBravo.Position.Z = -5.250219f;
            gamerBravo.Position.Y = 1.1f;

            gamerAlpha.Update(gameTime);
            gamerBravo.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The avatars are drawn before the sprite batch, so the credits image is layered over
            // them.
            gamerAlpha.Draw(gameTime);
            gamerBravo.Draw(gameTime);

            spriteBatch.Begin();
            spriteBatch.Draw(credits, new Vector2(), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Reads one decimal byte per line into a 1021-byte buffer and builds the description from
        /// it, or returns a random avatar when the file is absent. Missing lines leave the trailing
        /// bytes zero. A line that is not a number from 0 to 255 makes Convert.ToByte throw, and a
        /// 1022nd line throws IndexOutOfRangeException; either exception propagates after the
        /// finally block closes the reader.
        /// </summary>
        private AvatarDescription LoadCustomAvatar(string filename)
        {
            AvatarDescription defaultAvatar;
            AvatarDescription data = AvatarDescription.CreateRandom();
            byte[] fileData = new byte[1021];

            if (System.IO.File.Exists(filename))
            {
                StreamReader reader = null;
                string s;
                int i;

                try
                {
                    i = 0;

                    reader = new StreamReader(filename);

                    while ((s = reader.ReadLine()) != null)
                    {
                        fileData[i] = Convert.ToByte(s);
                        i++;
                    }

                    data = new AvatarDescription(fileData);

                    defaultAvatar = data;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                
            }
            else
                return data;

            return defaultAvatar;
        }
    }
}
