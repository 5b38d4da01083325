/*
 * Plays back a recorded replay through ReplayManager. In Interactive mode the player scrubs time
 * with the triggers or arrow keys, toggles play and pause, and can exit. Input sets a playback
 * rate in replay seconds per real second, clamped to ±8, which advances playbackTime. Demo mode
 * fixes the rate at 1.8 and returns to the title screen when the replay ends. Music must be
 * assigned before enter, because enter, exit and update all use the cue. Each update pushes the
 * time to ReplayManager and bends the music pitch with scrub speed; draw shows a rate slider,
 * instructions and the current replay time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Dorsalix;

using Microsoft.Xna.Framework.Input;

namespace JelloCar {
    /// <summary>
    /// screen that plays back a recorded replay.
    /// </summary>
    class Screen_Replay : GameScreen {
        /// <summary>
        /// Previous frame's input, compared with the current state so actions fire only on press or
        /// release edges; enter seeds it so a button already held doesn't fire at once.
        /// </summary>
        GamePadState lastPadState;
        KeyboardState lastKeyState;

        GraphicsDevice graphicsDevice;
        ContentManager content;

        /// <summary>
        /// Largest rate magnitude: a fully pressed trigger scrubs at 8 replay seconds per real
        /// second, and the slider thumb offset is scaled by this value.
        /// </summary>
        const float playbackDeltaMax = 8.0f;

        enum PlaybackMode {
            Playing,
            Scrubbing
        }

        /// <summary>
        /// Starting in Scrubbing means that in Interactive mode, with no input, the rate stays zero
        /// and the replay holds still until play is toggled.
        /// </summary>
        PlaybackMode playbackMode = PlaybackMode.Scrubbing;

        TextureFont mFont;

        float playbackTime = 0.0f;
        float playbackDelta = 0.0f;
        /// <summary>
        /// Accumulated arrow-key scrub rate; it persists after the key is released and is used only
        /// while the triggers are at rest.
        /// </summary>
        float playbackKey = 0.0f;

        public enum ReturnTo {
            FinishScreen,
            TitleScreen
        }

        ReturnTo returnTo;

        Texture2D sliderBack = null;
        Texture2D sliderThumb = null;
        Texture2D playbackIndicator = null;

        float blinkTimer = 0.0f;
        bool playbackIndicatorON = false;

        public enum ReplayMode {
            Demo,
            Interactive
        }

        ReplayMode mode = ReplayMode.Interactive;

        SpriteBatch spriteBatch;

        /// <summary>
        /// Assigned only through the Music setter; enter dereferences it.
        /// </summary>
        Cue music;

        public Screen_Replay() : base() {
        }

        public override void loadResources(GraphicsDevice d, ContentManager c) {
            sliderBack = c.Load<Texture2D>("Assets/Textures/sliderback");
            sliderThumb = c.Load<Texture2D>("Assets/Textures/sliderthumb");
            playbackIndicator = c.Load<Texture2D>("Assets/Textures/playback");

            mFont = new TextureFont(FontManager.SystemFont, d, c);
        }

        public override void enter(GraphicsDevice d, ContentManager c) {
            graphicsDevice = d;
            content = c;

            spriteBatch = new SpriteBatch(d);

            lastPadState = GamePad.GetState(PlayerIndex.One);
            lastKeyState = Keyboard.GetState();

            // A cue paused by exit is resumed, so music continues where it stopped; otherwise it
            // is started.
            if (music.IsPaused == true)
                music.Resume();
            else
                music.Play();
        }

        public override void exit() {
            music.Pause();
        }

        public override void regainedTop() {
            base.regainedTop();
        }

        public override bool update(float elapsedSec, bool allowInput) {
            if (allowInput == true) {
                GamePadState currentPadState = GamePad.GetState(PlayerIndex.One);
                KeyboardState currentKeyState = Keyboard.GetState();

                if (mode == ReplayMode.Interactive) {   // only handle input for the replay screen in "interactive" mode
                    // toggle play / pause
                    if ((currentKeyState.IsKeyDown(Keys.Space) == true && lastKeyState.IsKeyUp(Keys.Space) == true) ||
                        (currentPadState.Buttons.A == ButtonState.Pressed && lastPadState.Buttons.A == ButtonState.Released)) {
                        // play a sound
                        SoundManager.Play("Click");

                        // A pending arrow-key rate makes the button act as a stop: it clears that
                        // rate and pauses instead of toggling.
                        if (playbackKey != 0.0f) {
                            playbackKey = 0.0f;
                            playbackMode = PlaybackMode.Scrubbing;
                        }
                        else {
                            playbackMode = playbackMode == PlaybackMode.Playing ? PlaybackMode.Scrubbing : PlaybackMode.Playing;
                            playbackKey = 0.0f;
                        }
                    }
                    
                    // The trigger difference, from −1 to 1, is multiplied by 8: a full right
                    // trigger gives 8, a full left trigger gives −8, and equal triggers give 0.
                    playbackDelta = (currentPadState.Triggers.Right - currentPadState.Triggers.Left) * playbackDeltaMax;
                     // Each frame a held arrow key adds or subtracts 3·elapsedSec, so holding
                     // Right for 0.5 s reaches 1.5.
                     playbackKey += currentKeyState.IsKeyDown(Keys.Right) == true ? (3.0f * elapsedSec) : 0.0f;
                     playbackKey -= currentKeyState.IsKeyDown(Keys.Left) == true ? (3.0f * elapsedSec) : 0.0f;
                }
                else
                    playbackDelta = 1.8f;

                //handle back button
                if ((currentKeyState.IsKeyUp(Keys.Escape) == true && lastKeyState.IsKeyDown(Keys.Escape) == true) ||
                    (currentPadState.Buttons.Back == ButtonState.Pressed && lastPadState.Buttons.Back == ButtonState.Released)) {

                    // play a sound
                    SoundManager.Play("Click");

                    // This screen is removed before the follow-up screen is added, so the replay
                    // doesn't remain in the stack.
                    ScreenManager.popScreen();

                    // FinishScreen pushes a fresh Screen_Finish; TitleScreen swaps in a
                    // Screen_Title.
                    switch (returnTo) {
                        case ReturnTo.FinishScreen:
                            Screen_Finish fs = new Screen_Finish();
                            ScreenManager.pushScreen(fs, graphicsDevice, content);
                            break;

                        case ReturnTo.TitleScreen:
                            ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
                            break;
                    }

                    return true;
                }

                // use the keyboard scrubbing when the triggers are idle
                if (playbackDelta == 0.0f)
                    playbackDelta = playbackKey;
                // The clamp limits the arrow-key rate to ±8 however long a key is held;
                // playbackKey itself is left unclamped.
                playbackDelta = MathHelper.Clamp(playbackDelta, -playbackDeltaMax, playbackDeltaMax);

                // any scrubbing input leaves play mode
                if (playbackDelta != 0.0f)
                    playbackMode = PlaybackMode.Scrubbing;
                // This is reached only when there is no scrub input, so Playing advances at 1.8,
                // while any trigger or key input overrides it and drops back to Scrubbing.
                if (playbackMode == PlaybackMode.Playing)
                    playbackDelta = 1.8f;

                // update scrubbing position
                playbackTime += playbackDelta * elapsedSec;
                // Time is clamped to the replay length, so scrubbing stops at either end: at 0.0
                // with rate −8 the time stays 0.
                playbackTime = MathHelper.Clamp(playbackTime, 0.0f, ReplayManager.TotalTime);

                // stop audio scrubbing if we are at the beginning/end of the playback
                if (playbackTime == 0.0f || playbackTime == ReplayManager.TotalTime) {
                    // At either end both rates are zeroed, which discards leftover arrow-key
                    // scrubbing.
                    playbackDelta = 0.0f;
                    playbackKey = 0.0f;

                    // Demo replays end by themselves: reaching the total time removes this screen
                    // and swaps in the title screen.
                    if (playbackTime == ReplayManager.TotalTime && mode == ReplayMode.Demo) {
                        ScreenManager.popScreen();
                        ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
                        return true;
                    }
                 }

                 // sound pitch crazyness!
                float audioPitch = MathHelper.Clamp((Math.Abs(playbackDelta) - 1.8f) * 0.25f, -1.0f, 1.0f); // audio buffer (XACT) ranges: -1.0 to 1.0
                // Pitch is (|rate| − 1.8)·0.25, clamped to ±1. Normal playback at 1.8 gives 0, a
                // full scrub at 8 gives 1.55, clamped to 1.0, and a standstill gives −0.45.
                music.SetVariable("Pitch", audioPitch);

                ReplayManager.playbackSetTime(playbackTime);

                // The states are saved only while input is allowed, so edges are measured against
                // the last frame that processed input.
                lastPadState = currentPadState;
                lastKeyState = currentKeyState;
            }

            // The blink timer runs even without input, flipping the indicator every 0.4 s.
            blinkTimer -= elapsedSec;

            if (blinkTimer <= 0.0f) {
                playbackIndicatorON = !playbackIndicatorON;
                blinkTimer = 0.4f;
            }

            return true;
        }

        public override void draw(GraphicsDevice device) {
            if (mode == ReplayMode.Interactive) {
                spriteBatch.Begin();
                spriteBatch.Draw(sliderBack, ScreenCoord.toRectangle(new ScreenCoord(0.2f, 0.15f), new ScreenCoord(0.4f, 0.2f)), Color.Gray);
                // The thumb sits at the slider centre, 0.3, for zero rate and moves 0.1 per full
                // rate: rate 4 puts it at 0.35, and −8 puts it at 0.2, the slider's left edge.
                ScreenCoord thumbCenter = new ScreenCoord(0.3f + (playbackDelta / playbackDeltaMax) * (0.1f), 0.175f);
                spriteBatch.Draw(sliderThumb, ScreenCoord.toRectangle(thumbCenter - new ScreenCoord(0.01f, 0.05f), thumbCenter + new ScreenCoord(0.01f, 0.05f)), Color.Red);
                spriteBatch.End();

                mFont.begin();
                string playbackInstructions = "@";
                mFont.drawString(ref playbackInstructions, ScreenCoord.toScreen(new ScreenCoord(0.2f, 0.27f)), new Vector2(0.9f, 0.9f) * ScreenCoord.ResConvertFactor, Color.White);
                playbackInstructions = playbackMode == PlaybackMode.Playing ? "Pause" : "Play";
                mFont.drawString(ref playbackInstructions, ScreenCoord.toScreen(new ScreenCoord(0.32f, 0.27f)), new Vector2(0.9f, 0.9f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);

                playbackInstructions = "~";
                mFont.drawString(ref playbackInstructions, ScreenCoord.toScreen(new ScreenCoord(0.2f, 0.34f)), new Vector2(0.7f, 0.7f) * ScreenCoord.ResConvertFactor, Color.White);
                playbackInstructions = "Exit";
                mFont.drawString(ref playbackInstructions, ScreenCoord.toScreen(new ScreenCoord(0.32f, 0.34f)), new Vector2(0.8f, 0.8f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);
                mFont.end();
            }

            mFont.begin();
            float currentTime = ReplayManager.CurrentTime;
            // seconds is the total second count, not the remainder, so ms goes negative past the
            // first minute. The TimeSpan constructor sums all its parts, so 75.5 s gives 1 min +
            // 75 s − 59500 ms = 75.5 s, shown as 01.15.500.
            int minutes = (int)Math.Floor(currentTime / 60);
            int seconds = (int)Math.Floor(currentTime);
            int ms = (int)((currentTime - (minutes * 60) - seconds)*1000.0f);
            TimeSpan ts = new TimeSpan(0, 0, minutes, seconds, ms);
            string timerText = ts.Minutes.ToString("00") + "." + ts.Seconds.ToString("00") + "." + ts.Milliseconds.ToString("000").Substring(0, 3);
            mFont.drawString(ref timerText, ScreenCoord.toScreen(new ScreenCoord(0.66f, 0.2f)), new Vector2(1.2f, 1.2f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);
            mFont.end();
        }

        public override void drawOnTop(GraphicsDevice device) {
            base.drawOnTop(device);

            // The blinking indicator is drawn only outside Interactive mode, that is, during Demo
            // playback.
            if (playbackIndicatorON == true && mode != ReplayMode.Interactive) {
                spriteBatch.Begin();
                spriteBatch.Draw(playbackIndicator, ScreenCoord.toRectangle(new ScreenCoord(0.1f, 0.1f), new ScreenCoord(0.18f, 0.18f)), Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Selects the screen shown after exit; it defaults to FinishScreen, the enum's first
        /// value.
        /// </summary>
        public ReturnTo ReturnMenu {
            get { return returnTo; }
            set { returnTo = value; }
        }

        /// <summary>
        /// Demo plays at a fixed speed, ignores scrub input, hides the slider and returns to the
        /// title screen at the end.
        /// </summary>
        public ReplayMode ReplayModeSetting {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Write-only; it must be set before the screen is entered.
        /// </summary>
        public Cue Music {
            set { music = value; }
        }
    }
}
