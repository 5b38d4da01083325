// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices: no sign-in service is behind it;
// the component does nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
