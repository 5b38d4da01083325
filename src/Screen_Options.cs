/*
 * Shows an options screen where X cycles through four visual styles, and each choice is applied to
 * the sketch renderer at once. Back or Escape starts an exit that saves the settings and then
 * swaps to the title screen. Input counts as a press only when a button is down now and was up on
 * the previous frame, using the snapshots kept in the last-state fields.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using JelloPhysics;

namespace JelloCar{
	class Screen_Options : GameScreen{
		GamePadState lastPadState;
		KeyboardState lastKeyState;

		Texture2D mLogo;
		TextureFont mFont;

		GraphicsDevice graphicsDevice;
		ContentManager content;

		int selectedEffect;
		string[] fullScreenTechniques = new string[] { "Crayon", "Vector", "Blueprint", "Graphic"};

		string originalEffect;

		bool exiting = false;
		bool saved = false;
		float timeOut = 0;

		public override void loadResources(GraphicsDevice d, ContentManager c){
			mLogo = c.Load<Texture2D>("Assets/Textures/logo");
			mFont = new TextureFont( FontManager.SystemFont, d, c );
		}
		public override void enter(GraphicsDevice d, ContentManager c){
			graphicsDevice = d;
			content = c;
			originalEffect = GameSaveSettings.Settings.FullScreenEffect;
			// This finds the stored style's index; if nothing matches, selectedEffect keeps its
			// previous value, which is 0 on a new instance.
			for(int i = 0; i < fullScreenTechniques.Length; i++) {
				if (GameSaveSettings.Settings.FullScreenEffect != null && GameSaveSettings.Settings.FullScreenEffect == fullScreenTechniques[i]) {
					selectedEffect = i;
					break;
				}
			}
			FullScreenSketch.setSkin(ref fullScreenTechniques[selectedEffect]);
			// Taking the input snapshot on entry stops a button still held from the previous
			// screen from counting as a new press.
			lastPadState = GamePad.GetState(PlayerIndex.One);
			lastKeyState = Keyboard.GetState();
			timeOut = 0;
		}
		public override void exit(){
		}

		public override bool update(float elapsedSec, bool allowInput){
			if (allowInput) {
				GamePadState padState = GamePad.GetState(PlayerIndex.One);
				KeyboardState keyState = Keyboard.GetState();

				// && binds tighter than ||, so the keyboard pair and the pad pair are each checked
				// as a separate press.
				if (keyState.IsKeyDown(Keys.X) && lastKeyState.IsKeyUp(Keys.X) ||
					padState.Buttons.X == ButtonState.Pressed && lastPadState.Buttons.X == ButtonState.Released) {
					SoundManager.Play("Click");
					selectedEffect++;
					// The index wraps around, so pressing X on the fourth style, "Graphic", goes
					// back to "Crayon".
					if (selectedEffect >= fullScreenTechniques.Length) {
						selectedEffect = 0;
					}
					FullScreenSketch.setSkin(ref fullScreenTechniques[selectedEffect]);
				}

				if (padState.Buttons.Back == ButtonState.Pressed && lastPadState.Buttons.Back == ButtonState.Released ||
					keyState.IsKeyDown(Keys.Escape) && lastKeyState.IsKeyUp(Keys.Escape)) {
					SoundManager.Play("Click");
					exiting = true;
					// The exit timer starts again from zero on every Back press.
					timeOut = 0;
				}

				if (exiting) {
					timeOut += elapsedSec;
					// Saving is tried on every update while exiting. The screen leaves once a save
					// succeeds, or after more than one second; at 60 updates per second that is
					// the 61st update.
					saved = GameSaveSettings.save();

					if (saved || timeOut > 1) {
						ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
						return true;
					}
				}

				// The snapshots only move forward while input is allowed, so a press made while
				// input is blocked is seen as new once input is allowed again.
				lastPadState = padState;
				lastKeyState = keyState;
			}
			return true;
		}
		public override void draw(GraphicsDevice device){
			// A new SpriteBatch is created and disposed on every draw.
			SpriteBatch batch = new SpriteBatch(device);
			batch.Begin();
			// The sine and cosine of the sketch time give a small offset vector that is passed
			// into the logo's screen coordinates.
			Vector2 wavevec = new Vector2( (float)Math.Sin(FullScreenSketch.Time*50.0f), (float)Math.Cos(FullScreenSketch.Time * 50.0f) );
			batch.Draw( mLogo, ScreenCoord.toRectangle(new ScreenCoord(new Vector2(0.3f, 0.1f), wavevec), new ScreenCoord(new Vector2(0.7f, 0.25f), wavevec)),
				Color.YellowGreen );
			batch.End();
			batch.Dispose();

			mFont.begin();
			string str = "$";
			wavevec = new Vector2(  (float)Math.Sin( FullScreenSketch.Time*90.0f ), (float)Math.Cos( FullScreenSketch.Time*8.0f )  );
			mFont.drawString( ref str, ScreenCoord.toScreen( new ScreenCoord(0.3f, 0.60f, wavevec.X, wavevec.Y) ),
				ScreenCoord.ResConvertFactor*new Vector2(1.00f, 1.00f),
				Color.White );
			str = "Toggle Visual Style";
			wavevec = new Vector2( (float)Math.Sin( FullScreenSketch.Time*90.0f ), (float)Math.Cos( FullScreenSketch.Time*8.0f ) );
			mFont.drawString( ref str, ScreenCoord.toScreen( new ScreenCoord(0.45f, 0.60f, wavevec.X, wavevec.Y) ), ScreenCoord.ResConvertFactor*new Vector2(1.00f,1.00f),
                FullScreenSketch.TextColor);
			// The name of the current style is drawn in red at a smaller scale of 0.75 by 0.80,
			// under its label.
			str = fullScreenTechniques[selectedEffect];
			wavevec = new Vector2( (float)Math.Sin( FullScreenSketch.Time*90.0f ), (float)Math.Cos( FullScreenSketch.Time*8.0f ) );
			mFont.drawString( ref str, ScreenCoord.toScreen( new ScreenCoord(0.45f, 0.66f, wavevec.X, wavevec.Y) ), ScreenCoord.ResConvertFactor*new Vector2(0.75f,0.80f),
				Color.Red );
			str = "~";
			wavevec = new Vector2(  (float)Math.Sin( FullScreenSketch.Time*-10.0f ), (float)Math.Cos( FullScreenSketch.Time*-50.0f )  );
			mFont.drawString( ref str, ScreenCoord.toScreen( new ScreenCoord(0.3f, 0.80f, wavevec.X, wavevec.Y) ),
				ScreenCoord.ResConvertFactor*new Vector2(1.00f, 1.00f),
				Color.White );
			str = "BACK";
			wavevec = new Vector2(	(float)Math.Sin( FullScreenSketch.Time*90.0f ), (float)Math.Cos( FullScreenSketch.Time*8.0f )  );
			mFont.drawString(ref str, ScreenCoord.toScreen( new ScreenCoord(0.45f, 0.80f, wavevec.X, wavevec.Y) ), ScreenCoord.ResConvertFactor*new Vector2(1.00f,1.00f),
                FullScreenSketch.TextColor);
			mFont.end();
		}
	}
}
