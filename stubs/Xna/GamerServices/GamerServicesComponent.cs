// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices.GamerServicesComponent: the services need no pumping.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
