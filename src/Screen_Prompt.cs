/*
 * Shows Message in a black box across the middle of the screen and blocks everything beneath until
 * it is dismissed. update returns false, so ScreenManager stops updating lower screens while the
 * prompt is on the stack. This includes the frame in which Space closes it; they resume on the
 * next update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Dorsalix;

namespace JelloCar
{
    /// <summary>
    /// A message over a plain backdrop, pushed by a replay's prompts; the screens below wait
    /// until Space (pad A) closes it.
    /// </summary>
    class Screen_Prompt : GameScreen
    {
        public string Message;

        GamePadState lastPadState;
        KeyboardState lastKeyState;

        TextureFont mFont;
        SpriteBatch mBatch;

        public override void loadResources(GraphicsDevice d, ContentManager c)
        {
            mFont = new TextureFont(FontManager.SystemFont, d, c);
        }

        public override void enter(GraphicsDevice d, ContentManager c)
        {
            mBatch = new SpriteBatch(d);
            // Input states taken on entry keep a Space already held when the prompt opens from
            // closing it at once.
            lastPadState = GamePad.GetState(PlayerIndex.One);
            lastKeyState = Keyboard.GetState();
        }

        public override void exit()
        {
        }

        public override bool update(float elapsedSec, bool allowInput)
        {
            if (allowInput)
            {
                GamePadState g = GamePad.GetState(PlayerIndex.One);
                KeyboardState k = Keyboard.GetState();

                if (k.IsKeyDown(Keys.Space) && lastKeyState.IsKeyUp(Keys.Space)
                    || g.Buttons.A == ButtonState.Pressed && lastPadState.Buttons.A == ButtonState.Released)
                {
                    SoundManager.Play("Click");
                    // After popScreen the screen below regains the top and gets input from the
                    // next update on.
                    ScreenManager.popScreen();
                }

                lastPadState = g;
                lastKeyState = k;
            }
            return false;
        }

        public override void draw(GraphicsDevice device)
        {
        }

        public override void drawOnTop(GraphicsDevice device)
        {
            mBatch.Begin();
            // Example at 1280x720: the box spans x 128 to 1152 and y 252 to 468.
            SimpleQuad.draw(mBatch, ScreenCoord.toRectangle(new ScreenCoord(0.1f, 0.35f), new ScreenCoord(0.9f, 0.65f)), Color.Black);
            mBatch.End();

            mFont.begin();
            // drawString takes the text by ref but does not change it, and a newline in Message
            // starts a new line under the first.
            mFont.drawString(ref Message, ScreenCoord.toScreen(new ScreenCoord(0.15f, 0.4f)), new Vector2(0.6f, 0.6f) * ScreenCoord.ResConvertFactor, Color.White);
            string s = "@ Continue";
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.15f, 0.56f)), new Vector2(0.6f, 0.6f) * ScreenCoord.ResConvertFactor, Color.Yellow);
            mFont.end();
        }
    }
}
