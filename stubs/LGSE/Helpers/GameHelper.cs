// Replacement for the maker's engine library (LGSE), written from how the game calls it:
// the controlling player, the storage manager, randomness, profile checks, the marketplace and render states.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Managers;

namespace LGSE.Helpers
{
    public static class GameHelper
    {
        public static PlayerIndex? ControllingPlayer { get; set; }
        public static StorageDeviceManager StorageDeviceManager { get; set; }
        public static Random Random = new Random();

        // Opens the marketplace for the controlling player.
        public static void Purchase()
        {
            if (ControllingPlayer.HasValue)
            {
                Guide.ShowMarketplace(ControllingPlayer.Value);
            }
        }

        public static string GetSignedInGamerTag()
        {
            if (!ValidGamerProfileSignIn())
            {
                return "";
            }
            return Gamer.SignedInGamers[ControllingPlayer.Value].Gamertag;
        }

        // A controlling player whose profile is signed in.
        public static bool ValidGamerProfileSignIn()
        {
            return ControllingPlayer.HasValue && Gamer.SignedInGamers[ControllingPlayer.Value] != null;
        }

        public static bool ValidProfileSignedInForLive(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null && gamer.IsSignedInToLive;
        }

        public static float RandomNumberBetween(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }

        // Opaque 3D drawing: depth test and write on, blending off (SpriteBatch leaves them the other way).
        public static void Enable3DDrawing(GraphicsDevice device)
        {
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.AlphaTestEnable = false;
        }

        // Alpha-blended drawing: source alpha over the destination, depth tested but not written.
        public static void EnableAlphaDrawing(GraphicsDevice device)
        {
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = false;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}
