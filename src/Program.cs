using System;

namespace AvatarOnslaught
{
#if WINDOWS || XBOX    
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                using (Main game = new Main())
                {
                    game.Run();
                }
            }
            catch (Exception ex)
            {
                using (CrashDebugGame game = new CrashDebugGame(ex))
                {
                    game.Run();
                }
            }
        }
    }
#endif
}
