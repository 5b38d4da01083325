/*
 * The title screen reads a scene list from XML, keeps the entries whose scene files exist, and
 * lets the player cycle through them; the choice is stored in
 * GameSaveSettings.Settings.SelectedLevel. enter must run before update and draw, because it
 * builds availableLevels and stores the device and content manager that updateThumbs and the
 * screen swaps use. update reacts to input edges (pressed now, released in the previous stored
 * state) to start the game, play the tutorial replay, open options, or fade out and pop this
 * screen. draw shows a thumbnail strip that eases toward the selection, and drawOnTop adds the
 * level name and record time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Xml;
using System.IO;
using JelloPhysics;
using JelloCar.JelloPhysicsUtils;
using Dorsalix;
using Dorsalix.JelloExtension;
using JelloCar.Utility;
using XAudio = Microsoft.Xna.Framework.Audio;

namespace JelloCar
{
    class Screen_Title : GameScreen
    {
        /// <summary>
        /// Input snapshots from the previous update, compared with the current state so that a held
        /// key or button counts only once.
        /// </summary>
        private GamePadState lastPadState;
        private KeyboardState lastKeyState;

        private Texture2D mLogo;
        private Texture2D mArrow;

        private TextureFont mFont;
        /// <summary>
        /// Filled once, in availableLevels order, so thumbnail i belongs to level i.
        /// </summary>
        private List<Texture2D> mThumbs = new List<Texture2D>();

        private GraphicsDevice graphicsDevice;
        private ContentManager content;

        private XAudio.Cue music;

        /// <summary>
        /// Horizontal scroll of the thumbnail strip in screen units; each draw moves it part of the
        /// way toward selectedLevel * -0.24.
        /// </summary>
        private float currentOffset = 0.0f;

        public override void loadResources(GraphicsDevice d, ContentManager c)
        {
            mLogo = c.Load<Texture2D>("Assets/Textures/logo");
            mArrow = c.Load<Texture2D>("Assets/Textures/arrow");
            mFont = new TextureFont(FontManager.SystemFont, d, c);

            // availableLevels stays null until enter runs, so on a first load thumbnails wait for
            // enter's toggleLevel(0).
            if (availableLevels != null)
                updateThumbs();
        }

        /// <summary>
        /// Set by goExit; update pops the screen once the fade it started has finished.
        /// </summary>
        private bool exiting = false;

        public override void enter(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;

            // get available levels- 
            // fetch the main saved level list...
            availableLevels = new List<LevelInfo>();
            // Each Scene element supplies a display name, a scene filename and a thumbnail asset
            // name.
            XmlDocument doc = new XmlDocument();
            doc.Load(FileFinder.getFullPathTo("Assets/Scenes/scene_list.xml"));

            XmlNodeList nodes = doc.GetElementsByTagName("Scene");
            for (int i = 0; i < nodes.Count; ++i)
            {
                XmlElement curElement = (XmlElement)nodes[i];

                LevelInfo newScene = new LevelInfo();
                newScene.name = curElement.GetAttribute("name");
                newScene.filename = curElement.GetAttribute("file");
                newScene.thumbname = curElement.GetAttribute("thumb");

                // verify that the file exists- 
                if (File.Exists(FileFinder.getFullPathTo("Assets/Scenes/" + newScene.filename)))
                {
                    // Only entries whose scene file exists are kept, so indices into
                    // availableLevels and mThumbs skip the missing scenes.
                    availableLevels.Add(newScene);
                }
            }

            // select the currently selected level...
            for (int i = 0; i < availableLevels.Count; ++i)
            {
                // If no entry matches the saved filename, selectedLevel keeps its current value
                // and is wrapped into range by the next call.
                if (availableLevels[i].filename == GameSaveSettings.Settings.SelectedLevel)
                {
                    selectedLevel = i;
                    break;
                }
            }

            // With p = 0 this plays no click but wraps selectedLevel into range, saves its
            // filename and loads the thumbnails. Example: with selectedLevel 5 and three levels,
            // it becomes 0.
            toggleLevel(0);
            
            FullScreenSketch.resetTime();
            FullScreenSketch.Mode = FullScreenSketch.GameMode.Menu;
            // Snapshot the input so that keys held while the screen opens are not read as new
            // presses.
            lastPadState = GamePad.GetState(PlayerIndex.One);
            lastKeyState = Keyboard.GetState();

            // The cue is stopped and disposed in exit.
            music = SoundManager.getSound("TitleMusic");
            music.Play();

            // Fades toward 0, the opposite target to goExit's 1.0.
            ScreenFader.goFade(0.0f, 0.3f);

        }

        public override void exit()
        {
            // Pairs with the Play in enter; the cue is not used after disposal.
            SoundManager.Stop(music);
            music.Dispose();
        }

        /// <summary>
        /// Returns true on every path. Input is handled only when allowInput is set, but the exit
        /// check below runs either way.
        /// </summary>
        public override bool update(float elapsedSec, bool allowInput)
        {
            if (allowInput)
            {
                // Calls toggleLevel(0) again whenever the sketch time reads exactly zero; with p =
                // 0 no click sounds.
                if (FullScreenSketch.Time == 0.0f)
                    toggleLevel(0);

                GamePadState g = GamePad.GetState(PlayerIndex.One);
                KeyboardState k = Keyboard.GetState();

                // A gamepad connecting or disconnecting rebuilds the font, using the device and
                // content manager stored in enter.
                if (g.IsConnected && !lastPadState.IsConnected
                    || !g.IsConnected && lastPadState.IsConnected)
                {
                    mFont = new TextureFont(FontManager.SystemFont, graphicsDevice, content);
                }

                // if we've pressed back, or hit ESCAPE, exit...
                if (g.Buttons.Back == ButtonState.Pressed && lastPadState.Buttons.Back == ButtonState.Released)
                    goExit();

                // Escape works like the Back button; each new press calls goExit, which starts the
                // fade again.
                if (k.IsKeyDown(Keys.Escape) && lastKeyState.IsKeyUp(Keys.Escape))
                    goExit();

                // A or Space starts the game. The selected index, the level count and every
                // filename are copied into the settings in availableLevels order, so the index
                // still points at the same file in levelFilenames.
                if (g.Buttons.A == ButtonState.Pressed && lastPadState.Buttons.A == ButtonState.Released
                    || k.IsKeyDown(Keys.Space) && lastKeyState.IsKeyUp(Keys.Space))
                {
                    // go to next screen...
                    GameSaveSettings.Settings.selectedLevelID = selectedLevel;
                    // Clearing first keeps levelFilenames from gaining duplicates when the title
                    // is entered more than once.
                    GameSaveSettings.Settings.totalLevelCount = availableLevels.Count;
                    GameSaveSettings.Settings.levelFilenames.Clear();
                    foreach (LevelInfo inf in availableLevels)
                    {
                        GameSaveSettings.Settings.levelFilenames.Add(inf.filename);
                    }

                    SoundManager.Play("Click");
                    Screen_Game screen = new Screen_Game();
                    screen.InitReplay = true;
                    ScreenManager.swapScreen(screen, graphicsDevice, content);
                    // Returns without saving lastPadState and lastKeyState, because this screen
                    // has been swapped out.
                    return true;
                }

                if (g.Buttons.Y == ButtonState.Pressed && lastPadState.Buttons.Y == ButtonState.Released
                    || k.IsKeyDown(Keys.Y) && lastKeyState.IsKeyUp(Keys.Y))
                {
                    SoundManager.Play("Click");
                    // The tutorial scene is set by filename, whether or not it is in
                    // availableLevels. The game screen is swapped in first, so the demo replay
                    // screen pushed next sits above it; the replay data is then overwritten from
                    // the tutorial file.
                    GameSaveSettings.Settings.SelectedLevel = "tut-scene.scene";
                    Screen_Game screen = new Screen_Game();
                    screen.InitReplay = true;
                    ScreenManager.swapScreen(screen, graphicsDevice, content);

                    Screen_Replay rscreen = new Screen_Replay();
                    rscreen.ReplayModeSetting = Screen_Replay.ReplayMode.Demo;
                    rscreen.ReturnMenu = Screen_Replay.ReturnTo.TitleScreen;
                    rscreen.Music = SoundManager.getSound("Music");
                    ScreenManager.pushScreen(rscreen, graphicsDevice, content);
                    ReplayManager.overwriteWithFileData(FileFinder.getFullPathTo("Assets/tutorial_replay.xml"));

                    return true;
                }

                if (g.Buttons.X == ButtonState.Pressed && lastPadState.Buttons.X == ButtonState.Released
                    || k.IsKeyDown(Keys.X) && lastKeyState.IsKeyUp(Keys.X))
                {
                    // X swaps this screen for the options screen.
                    SoundManager.Play("Click");
                    Screen_Options screen = new Screen_Options();
                    ScreenManager.swapScreen(screen, graphicsDevice, content);
                    return true;
                }

                // The stick steps only when it crosses 0.5. Example: 0.4 to 0.7 steps once; 0.7 to
                // 0.9 does nothing.
                if (g.ThumbSticks.Left.X > 0.5f && lastPadState.ThumbSticks.Left.X < 0.5f)
                    toggleLevel(1);

                // Each input source is checked separately, so a stick crossing and a D-pad press
                // in the same frame step twice.
                if (g.DPad.Right == ButtonState.Pressed && lastPadState.DPad.Right == ButtonState.Released)
                    toggleLevel(1);

                if (k.IsKeyDown(Keys.Right) && lastKeyState.IsKeyUp(Keys.Right))
                    toggleLevel(1);

                if (g.ThumbSticks.Left.X < -0.5f && lastPadState.ThumbSticks.Left.X > -0.5f)
                    toggleLevel(-1);

                if (g.DPad.Left == ButtonState.Pressed && lastPadState.DPad.Left == ButtonState.Released)
                    toggleLevel(-1);

                if (k.IsKeyDown(Keys.Left) && lastKeyState.IsKeyUp(Keys.Left))
                    toggleLevel(-1);

                // SelectedLevel may have been changed outside this method. The loop looks for the
                // new filename; if none matches, the old index stays and toggleLevel(0) writes its
                // filename back over the stored value.
                if (availableLevels[selectedLevel].filename != GameSaveSettings.Settings.SelectedLevel)
                {
                    for (int i = 0; i < availableLevels.Count; ++i)
                    {
                        if (availableLevels[i].filename == GameSaveSettings.Settings.SelectedLevel)
                        {
                            selectedLevel = i;
                            break;
                        }
                    }
                    toggleLevel(0);

                }

                // The states are stored only while input is allowed, so a press made while input
                // was blocked can still register later as an edge.
                lastPadState = g;
                lastKeyState = k;
            }

            if (exiting)
            {
                // The screen is popped only after the fade-out has finished, so the fade is
                // visible to the end.
                if (!ScreenFader.Fading)
                {
                    ScreenManager.popScreen();
                }
            }

            return true;
        }

        private void goExit()
        {
            // Only starts the fade; update performs the pop.
            exiting = true;
            ScreenFader.FadeColor = Color.Black;
            ScreenFader.goFade(1.0f, 0.4f);
        }

        /// <summary>
        /// Moves the selection by p with a single wrap. Example: with four levels, 3 + 1 becomes 0,
        /// and 0 - 1 becomes 3.
        /// </summary>
        private void toggleLevel(int p)
        {
            if ( p != 0)
                SoundManager.Play("Click");
            
            selectedLevel += p;

            if (selectedLevel >= availableLevels.Count)
                selectedLevel = 0;

            if (selectedLevel < 0)
                selectedLevel = availableLevels.Count-1;

            // Saving the filename here keeps the settings in step with the selection, which the
            // check at the end of update relies on.
            GameSaveSettings.Settings.SelectedLevel = availableLevels[selectedLevel].filename;

            updateThumbs();
        }

        private void updateThumbs()
        {
            // Loads only while the list is empty, so calling this on every toggle costs only a
            // count check.
            if (mThumbs.Count == 0)
            {
                foreach (LevelInfo l in availableLevels)
                {
                    mThumbs.Add(content.Load<Texture2D>("Assets/Textures/" + l.thumbname));
                }
            }
        }

        public override void draw(GraphicsDevice device)
        {
            // A new SpriteBatch is created on every draw call and disposed at its end.
            SpriteBatch b = new SpriteBatch(device);
            b.Begin();

            // Time-driven wobble for the logo; the other elements use their own frequencies so
            // they jitter independently.
            Vector2 offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 50.0f), (float)Math.Cos(FullScreenSketch.Time * 50.0f));

            b.Draw(mLogo, ScreenCoord.toRectangle(new ScreenCoord(new Vector2(0.3f, 0.10f), offset), 
                new ScreenCoord(new Vector2(0.7f, 0.25f), offset)), Color.YellowGreen);

            float baseOffset = selectedLevel * -0.24f;
            // Moves a third of the remaining distance on each draw, so the easing speed depends on
            // the frame rate. Example: going from 0 to selectedLevel 2, with a target of -0.48,
            // gives -0.16, then about -0.267, then about -0.338.
            float delta = (baseOffset - currentOffset) / 3.0f;
            currentOffset += delta;

            // Thumbnails are placed 0.24 apart, starting at currentOffset. Once the easing
            // settles, the selected one lands at x 0.5.
            float xOffset = currentOffset;
            for (int i = 0; i < mThumbs.Count; ++i)
            {
                offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 17.0f), (float)Math.Cos(FullScreenSketch.Time * -4f));
                Vector2 center = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.5f, 0.55f), offset) + new ScreenCoord(new Vector2(xOffset, 0)));
                Vector2 size = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.2f, .2f)));
                // The rectangle is centred horizontally on center.X, and its bottom edge sits at
                // center.Y.
                Rectangle displayRect = new Rectangle((int)(center.X - size.X / 2.0f), (int)(center.Y - size.Y),
                    (int)size.X, (int)size.Y);

                b.Draw(mThumbs[i], displayRect, Color.White);

                xOffset += 0.24f;
            }

            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 8.0f) * 10.0f, (float)Math.Cos(FullScreenSketch.Time * 8.0f));
            // The arrows at x 0.38 and 0.62 flank the centred thumbnail. They swing in opposite
            // directions, and the left one is drawn flipped.
            Vector2 left = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.38f, 0.46f), offset));
            Vector2 arrowSize = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.06f, 0.06f)));
            Rectangle arrowRect = new Rectangle((int)(left.X - arrowSize.X / 2.0f), (int)(left.Y - arrowSize.Y),
                (int)arrowSize.X, (int)arrowSize.Y);

            b.Draw(mArrow, arrowRect, null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.0f);

            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 8.0f) * -10.0f, (float)Math.Cos(FullScreenSketch.Time * 8.0f));
            Vector2 right = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.62f, 0.46f), offset));
            arrowSize = ScreenCoord.toScreen(new ScreenCoord(new Vector2(0.06f, 0.06f)));
            arrowRect = new Rectangle((int)(right.X - arrowSize.X / 2.0f), (int)(right.Y - arrowSize.Y),
                (int)arrowSize.X, (int)arrowSize.Y);

            b.Draw(mArrow, arrowRect, null, Color.White, 0.0f, Vector2.Zero, SpriteEffects.None, 0.0f);

            // The sprite batch is ended before the font's own begin/end pair starts.
            b.End();
            b.Dispose();

            mFont.begin();

            // Each menu row draws a one-character string in white at x 0.3, then its label in
            // TextColor at x 0.45, with rows 0.08 apart.
            string s = "@";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 60.0f), (float)Math.Cos(FullScreenSketch.Time * -40.0f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.6f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, Color.White);

            s = "START GAME";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * -30.0f), (float)Math.Cos(FullScreenSketch.Time * 50f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.6f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);

            s = "%";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 60.0f), (float)Math.Cos(FullScreenSketch.Time * -40.0f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.68f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, Color.White);

            s = "HOW TO PLAY";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * -30.0f), (float)Math.Cos(FullScreenSketch.Time * 50f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.68f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);

            s = "$";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * -10.0f), (float)Math.Cos(FullScreenSketch.Time * -50f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.76f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, Color.White);

            s = "OPTIONS";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 90.0f), (float)Math.Cos(FullScreenSketch.Time * 8f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.76f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);

            s = "~";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * -10.0f), (float)Math.Cos(FullScreenSketch.Time * -50f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.84f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, Color.White);

            s = "QUIT GAME";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 90.0f), (float)Math.Cos(FullScreenSketch.Time * 8f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.84f, offset.X, offset.Y)),
                new Vector2(1.0f, 1.0f) * ScreenCoord.ResConvertFactor, FullScreenSketch.TextColor);

            mFont.end();

           
        }

        public override void drawOnTop(GraphicsDevice device)
        {
            // Drawn over the screen's normal output, so the level name and time sit on top of
            // draw's content.
            base.drawOnTop(device);

            mFont.begin();

            string s = "{ }";
            Vector2 offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 50.0f), (float)Math.Cos(FullScreenSketch.Time * 50.0f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.3f, 0.3f, offset.X, offset.Y)),
                new Vector2(0.6f, 0.6f) * ScreenCoord.ResConvertFactor, Color.White);

            // Each line is drawn twice: first in black at a +1 offset as a shadow, then in colour.
            s = "SELECTED LEVEL- '" + availableLevels[selectedLevel].name + "'";
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 10.0f), (float)Math.Cos(FullScreenSketch.Time * 100f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.285f, offset.X + 1.0f, offset.Y + 1.0f)),
                new Vector2(0.5f, 0.6f) * ScreenCoord.ResConvertFactor, Color.Black);
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.285f, offset.X, offset.Y)),
                new Vector2(0.5f, 0.6f) * ScreenCoord.ResConvertFactor, Color.Yellow);

            TimeSpan bestTime = GameSaveSettings.getRecordTime(availableLevels[selectedLevel].filename);
            // Shows only the minutes, seconds and milliseconds parts of the TimeSpan. Example:
            // 83.5 s gives "01.23.500".
            s = "BEST TIME- " + bestTime.Minutes.ToString("00")
                + "." + bestTime.Seconds.ToString("00")
                + "." + bestTime.Milliseconds.ToString("000").Substring(0, 3);
            offset = new Vector2((float)Math.Sin(FullScreenSketch.Time * 30.0f), (float)Math.Cos(FullScreenSketch.Time * -90f));
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.325f, offset.X + 1.0f, offset.Y + 1.0f)),
                new Vector2(0.6f, 0.6f) * ScreenCoord.ResConvertFactor, Color.Black);
            mFont.drawString(ref s, ScreenCoord.toScreen(new ScreenCoord(0.45f, 0.325f, offset.X, offset.Y)),
                new Vector2(0.6f, 0.6f) * ScreenCoord.ResConvertFactor, Color.Red);

            mFont.end();
        }

        /// <summary>
        /// Index into availableLevels and mThumbs; toggleLevel wraps it back into range.
        /// </summary>
        public int selectedLevel;
        private struct LevelInfo
        {
            public string name;
            public string filename;
            public string thumbname;
        }
        /// <summary>
        /// Built in enter and stays null until then.
        /// </summary>
        private List<LevelInfo> availableLevels;
    }
}
