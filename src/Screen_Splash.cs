/*
 * Shows the logo for one second of update time while the screen fader clears, then replaces itself
 * with the title screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Dorsalix;

namespace JelloCar
{
    /// <summary>
    /// Shows the logo for a moment, then gives way to the title screen.
    /// </summary>
    class Screen_Splash : GameScreen
    {
        Texture2D mLogo;
        SpriteBatch mBatch;
        GraphicsDevice graphicsDevice;
        ContentManager content;
        float mTimeLeft = 1.0f;

        public override void loadResources(GraphicsDevice d, ContentManager c)
        {
            mLogo = c.Load<Texture2D>("Assets/Textures/logo");
        }

        public override void enter(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;
            mBatch = new SpriteBatch(d);
            // Fades from the current cover, which is full at game start, to clear over 0.3 s.
            ScreenFader.goFade(0.0f, 0.3f);
        }

        public override void exit()
        {
        }

        public override bool update(float elapsedSec, bool allowInput)
        {
            mTimeLeft -= elapsedSec;
            // The swap removes this screen, and ScreenManager skips screens that have left the
            // stack, so the swap happens only once.
            if (mTimeLeft <= 0.0f)
                ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
            return true;
        }

        public override void draw(GraphicsDevice device)
        {
            mBatch.Begin();
            // Drawn in draw rather than drawOnTop, so the logo falls inside the FullScreenSketch
            // begin and finish that ScreenManager wraps around draw.
            mBatch.Draw(mLogo, ScreenCoord.toRectangle(new ScreenCoord(0.3f, 0.35f), new ScreenCoord(0.7f, 0.5f)), Color.YellowGreen);
            mBatch.End();
        }
    }
}
