/*
 * Runs one level of the game. enter builds the physics world, the level's ground and the car,
 * registers every body with the replay, and starts the music. update then steers the car and steps
 * the world once a frame while recording, until the chassis centre reaches the finish x. draw
 * centres the view on the chassis and draws each body's outline, the red finish line and the
 * elapsed time. finish stores a new best time, writes the save and replay files, and pushes the
 * finish screen over this one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JelloPhysics;
using JelloCar.JelloPhysicsUtils;
using JelloCar.Utility;
using Dorsalix;
using Dorsalix.JelloExtension;

namespace JelloCar
{
    /// <summary>
    /// A level: the car is driven to the finish line while the run is recorded for its replay.
    /// Nothing moves while a replay plays over it or after the finish.
    /// </summary>
    class Screen_Game : GameScreen
    {
        /// <summary>
        /// Starts a new recording on enter.
        /// </summary>
        public bool InitReplay;

        /// <summary>
        /// Used both for body outlines, where drawOutline also flips y so that up is up, and for
        /// placing the finish line.
        /// </summary>
        const float PixelsPerMetre = 30.0f;

        GraphicsDevice graphicsDevice;
        ContentManager content;

        /// <summary>
        /// Last frame's input, compared against the current frame so Escape/Back and F3/Start act
        /// only on the frame the key or button goes down.
        /// </summary>
        GamePadState lastPadState;
        KeyboardState lastKeyState;

        TextureFont mFont;
        SpriteBatch mBatch;
        Cue mMusic;

        World mWorld;
        Level mLevel;
        Car mCar;
        /// <summary>
        /// The same list is drawn in draw and handed to the replay in enter, so both see the bodies
        /// in one order.
        /// </summary>
        List<Body> mBodies = new List<Body>();
        /// <summary>
        /// Set only by finish and never cleared here; it stops the physics block, so the car and
        /// the clock freeze once the run is over.
        /// </summary>
        bool mFinished;

        public override void loadResources(GraphicsDevice d, ContentManager c)
        {
            mFont = new TextureFont(FontManager.SystemFont, d, c);
        }

        public override void enter(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;
            mBatch = new SpriteBatch(d);

            if (InitReplay)
            {
                ReplayManager.reset();
                ReplayManager.RecordState = ReplayManager.RecordMode.Recording;
            }

            // Building the level opens the physics section 0, so that it exists before draw first
            // uses section 1; the reset below clears its time.
            Profiler.startCodeSection(0);
            mWorld = new World();
            mLevel = new Level(mWorld, FileFinder.getFullPathTo("Assets/Scenes/" + GameSaveSettings.Settings.SelectedLevel));
            mCar = new Car(mWorld, mLevel.CarStart);
            Profiler.stopCodeSection(0);

            // The replay file's elements follow this order: the ground, then the car.
            mBodies.AddRange(mLevel.Ground);
            mBodies.AddRange(mCar.Bodies);
            foreach (Body body in mBodies)
                ReplayManager.addReplayObject(new SoftBodyReplay(body));

            FullScreenSketch.Mode = FullScreenSketch.GameMode.Game;
            mMusic = SoundManager.getSound("Music");
            mMusic.Play();

            lastPadState = GamePad.GetState(PlayerIndex.One);
            lastKeyState = Keyboard.GetState();
            Profiler.reset();
        }

        public override void exit()
        {
            SoundManager.Stop(mMusic);
            Logger.writeString(Profiler.printResults());
        }

        public override bool update(float elapsedSec, bool allowInput)
        {
            GamePadState padState = GamePad.GetState(PlayerIndex.One);
            KeyboardState keyState = Keyboard.GetState();

            if (ReplayManager.RecordState == ReplayManager.RecordMode.Recording && !mFinished)
            {
                // Triggers give partial throttle, e.g. right 0.7 and left 0.2 give 0.5. A held
                // arrow key overrides them at full strength, and Right wins if both arrows are
                // held.
                float throttle = padState.Triggers.Right - padState.Triggers.Left;
                if (keyState.IsKeyDown(Keys.Right))
                    throttle = 1.0f;
                else if (keyState.IsKeyDown(Keys.Left))
                    throttle = -1.0f;
                mCar.drive(throttle);

                Profiler.startCodeSection(0);
                mWorld.update(elapsedSec);
                Profiler.stopCodeSection(0);

                // Comes after the world update, so the frame recorded for this step holds the
                // positions the step produced.
                ReplayManager.addKeyframes(elapsedSec);
                FullScreenSketch.BackScroll = mCar.Chassis.DerivedVelocity;

                // The chassis's derived centre is tested, so the run ends when the middle of the
                // car crosses the line, not its nose.
                if (mCar.Chassis.DerivedPosition.X >= mLevel.FinishX)
                    finish();
            }

            if (allowInput)
            {
                if (keyState.IsKeyDown(Keys.Escape) && lastKeyState.IsKeyUp(Keys.Escape)
                    || padState.Buttons.Back == ButtonState.Pressed && lastPadState.Buttons.Back == ButtonState.Released)
                {
                    ScreenManager.swapScreen(new Screen_Title(), graphicsDevice, content);
                    // The swap has already taken this screen off the stack, so it returns at once
                    // without touching input any further.
                    return true;
                }

                if (keyState.IsKeyDown(Keys.F3) && lastKeyState.IsKeyUp(Keys.F3)
                    || padState.Buttons.Start == ButtonState.Pressed && lastPadState.Buttons.Start == ButtonState.Released)
                    ScreenManager.pushScreen(new Screen_Profiler(), graphicsDevice, content);
            }

            // Kept while covered too, so a key held under another screen is no new press when it
            // comes back.
            lastPadState = padState;
            lastKeyState = keyState;
            // Returning true lets ScreenManager go on updating the screens below this one.
            return true;
        }

        /// <summary>
        /// Ends the run: a faster time becomes the level's best, and the run is saved for its
        /// replay before the finish screen comes up.
        /// </summary>
        void finish()
        {
            mFinished = true;
            string level = GameSaveSettings.Settings.SelectedLevel;
            TimeSpan time = TimeSpan.FromSeconds(ReplayManager.TotalTime);
            TimeSpan best = GameSaveSettings.getRecordTime(level);
            // A best of zero means the level has no record yet. For example, a best of 42.5 s is
            // replaced by a run of 40.1 s but kept against a run of 45 s.
            if (best == TimeSpan.Zero || time < best)
                GameSaveSettings.setRecordTime(level, time);
            GameSaveSettings.save();
            ReplayManager.saveToFile(FileFinder.getFullPathTo("replay.xml"));
            ScreenManager.pushScreen(new Screen_Finish(), graphicsDevice, content);
        }

        public override void draw(GraphicsDevice device)
        {
            Profiler.startCodeSection(1);

            // The camera follows the chassis centre, which lands on the middle of the screen.
            Vector2 view = mCar.Chassis.DerivedPosition;
            Vector2 screenCenter = ScreenCoord.ScreenResolution / 2.0f;
            mBatch.Begin();
            foreach (Body body in mBodies)
                body.drawOutline(mBatch, view, screenCenter, PixelsPerMetre, FullScreenSketch.TextColor);
            // Example: finish at x 100, chassis at x 90 and a 1280-pixel-wide screen give 640 + 10
            // × 30 = 940 pixels.
            float finishX = screenCenter.X + (mLevel.FinishX - view.X) * PixelsPerMetre;
            SimpleQuad.drawLine(mBatch, new Vector2(finishX, 0.0f), new Vector2(finishX, ScreenCoord.ScreenResolution.Y), Color.Red);
            mBatch.End();

            mFont.begin();
            string s = "TIME- " + Screen_Finish.formatTime(TimeSpan.FromSeconds(ReplayManager.CurrentTime));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.05f, 0.05f)), new Vector2(0.8f, 0.8f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);
            mFont.end();

            Profiler.stopCodeSection(1);
        }
    }
}
