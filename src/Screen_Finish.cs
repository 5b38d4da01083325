/*
 * Sits over the finished level and offers three actions, each fired on the press edge of a key or
 * pad button: watch the replay, start the next level, or go back to the title. Each action
 * rebuilds the screen stack through ScreenManager and returns at once. update always returns true,
 * so the screens beneath keep updating while this one shows, and all drawing happens in the top
 * pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JelloCar
{
    /// <summary>
    /// Over a finished level: shows the run's time and the level's best time; Space watches the
    /// replay, X goes on to the next level, Escape goes back to the title.
    /// </summary>
    class Screen_Finish : GameScreen
    {
        GamePadState lastPadState;
        KeyboardState lastKeyState;

        GraphicsDevice graphicsDevice;
        ContentManager content;

        TextureFont mFont;

        /// <summary>
        /// Minutes, seconds and milliseconds, as "01.23.500".
        /// </summary>
        public static string formatTime(TimeSpan time)
        {
            // Uses the TimeSpan components, so hours are dropped: 3725.5 s (1 h 2 min 5.5 s)
            // prints as "02.05.500". A level with no record shows "00.00.000".
            return time.Minutes.ToString("00") + "." + time.Seconds.ToString("00") + "." + time.Milliseconds.ToString("000");
        }

        public override void loadResources(GraphicsDevice d, ContentManager c)
        {
            mFont = new TextureFont(FontManager.SystemFont, d, c);
        }

        public override void enter(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;
            // Taking the input state on entry means a key or button already held when this screen
            // appears does not count as a press.
            lastPadState = GamePad.GetState(PlayerIndex.One);
            lastKeyState = Keyboard.GetState();
        }

        public override void exit()
        {
        }

        bool hasNextLevel
        {
            // Example: with 3 levels, ID 1 gives true and ID 2, the last, gives false.
            get { return GameSaveSettings.Settings.selectedLevelID + 1 < GameSaveSettings.Settings.totalLevelCount; }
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
                    Screen_Replay replay = new Screen_Replay();
                    replay.ReplayModeSetting = Screen_Replay.ReplayMode.Interactive;
                    replay.ReturnMenu = Screen_Replay.ReturnTo.FinishScreen;
                    replay.Music = SoundManager.getSound("Music");
                    // swapScreen replaces only this screen, so the screen underneath stays in the
                    // stack during the replay.
                    ScreenManager.swapScreen(replay, graphicsDevice, content);
                    return true;
                }

                if (hasNextLevel && (k.IsKeyDown(Keys.X) && lastKeyState.IsKeyUp(Keys.X)
                    || g.Buttons.X == ButtonState.Pressed && lastPadState.Buttons.X == ButtonState.Released))
                {
                    SoundManager.Play("Click");
                    GameSaveSettings.Settings.selectedLevelID++;
                    // levelFilenames must hold an entry at the new ID, or the index throws.
                    GameSaveSettings.Settings.SelectedLevel = GameSaveSettings.Settings.levelFilenames[GameSaveSettings.Settings.selectedLevelID];
                    // Popping this screen first makes the screen below the top, so the swap that
                    // follows replaces that one with the new Screen_Game.
                    ScreenManager.popScreen();
                    Screen_Game screen = new Screen_Game();
                    screen.InitReplay = true;
                    ScreenManager.swapScreen(screen, graphicsDevice, content);
                    return true;
                }

                if (k.IsKeyDown(Keys.Escape) && lastKeyState.IsKeyUp(Keys.Escape)
                    || g.Buttons.Back == ButtonState.Pressed && lastPadState.Buttons.Back == ButtonState.Released)
                {
                    SoundManager.Play("Click");
                    // The same two steps as for the next level: this screen goes, then the one
                    // below is replaced by the title.
                    ScreenManager.popScreen();
                    ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
                    return true;
                }

                // Reached only when no action fired; after an action this screen has left the
                // stack and no longer needs its states.
                lastPadState = g;
                lastKeyState = k;
            }
            return true;
        }

        public override void draw(GraphicsDevice device)
        {
        }

        public override void drawOnTop(GraphicsDevice device)
        {
            mFont.begin();
            // Multiplying by ResConvertFactor keeps text the same share of the screen at any
            // resolution.
            Vector2 scale = new Vector2(0.8f, 0.8f) * ScreenCoord.ResConvertFactor;
            string s = "FINISHED!";
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.3f)), new Vector2(1.2f, 1.2f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);
            s = "TIME- " + formatTime(TimeSpan.FromSeconds(ReplayManager.TotalTime));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.42f)), scale, FullScreenSketch.TextColor);
            s = "BEST TIME- " + formatTime(GameSaveSettings.getRecordTime(GameSaveSettings.Settings.SelectedLevel));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.5f)), scale, Color.Red);
            // The Next Level line is shown under the same hasNextLevel test that gates X in
            // update.
            s = "@ Watch Replay\n" + (hasNextLevel ? "$ Next Level\n" : "") + "~ Back to Title";
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.62f)), scale, FullScreenSketch.TextColor);
            mFont.end();
        }
    }
}
