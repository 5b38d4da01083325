using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JelloCar
{
    // Placeholder until its issue: holds only what the build needs.
    class Screen_Game : GameScreen
    {
        public bool InitReplay;
        public override void loadResources(GraphicsDevice d, ContentManager c) { }
        public override void enter(GraphicsDevice d, ContentManager c) { }
        public override void exit() { }
        public override bool update(float elapsedSec, bool allowInput) { return true; }
        public override void draw(GraphicsDevice device) { }
    }
}
