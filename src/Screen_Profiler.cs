/*
 * Shows an overlay listing every profiler code section, one line each, and removes itself from the
 * screen stack on the first update where both the pad's Start button and F3 are released. In other
 * words, it stays up only while one of them is held.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using JelloPhysics;

namespace JelloCar{
	class Screen_Profiler : GameScreen{
		TextureFont mFont;

		public override void loadResources(GraphicsDevice d, ContentManager c){
		}
		public override void enter(GraphicsDevice d, ContentManager c){
			mFont = new TextureFont(FontManager.SystemFont, d, c);
		}
		public override void exit(){
		}

		public override bool update(float elapsedSec, bool allowInput){
			if (allowInput) {
				GamePadState padState = GamePad.GetState(PlayerIndex.One);
				KeyboardState keyState = Keyboard.GetState();

				if (padState.Buttons.Start == ButtonState.Released && keyState.IsKeyUp(Keys.F3)) {
					ScreenManager.popScreen();
				}
			}
			return true;
		}

		public override void draw(GraphicsDevice device){
		}

		public override void drawOnTop(GraphicsDevice device){
			mFont.begin();

			Vector2 vec = new Vector2(100, 100);

            Vector2 size = new Vector2(0.5f, 0.5f);

			// Lines start at (100, 100) at half scale and move down 30 pixels each, so the section
			// at index 2 is drawn at y = 160.
			for( int i = 0; i < Profiler.CodeSectionCount; ++i )
			{
				string str = Profiler.printCodeSection(i);
				mFont.drawString( ref str, vec, size, FullScreenSketch.TextColor );
				vec.Y += 30;
			}

			mFont.end();
		}
	}
}
