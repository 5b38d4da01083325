#region File Description
//-----------------------------------------------------------------------------
// FullScreenSketch.cs
//
// This static class handles the "sketch book" rendering of the entire scene,
// since we don't have a custom shader to do it for each individual object.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

#endregion

namespace JelloCar
{
    /// <summary>
    /// This static class handles the "sketch book" rendering of the entire scene,
    /// since we don't have a custom shader to do it for each individual object.
    /// </summary>
    static class FullScreenSketch
    {
        // Game modes include in-game versus the menu.
        // Different parameters and textures are used for each one.
        public enum GameMode {  Game, Menu
        };

        // Structure for storing the different textures and parameters
        // for each skin so the game colors can match each level.
        public struct GameSkin
        {
            // the color used to clear the screen
            public Color ClearColor;

            // set the text color used as an overlay
            public Color BaseTextColor;

            // set the background cardboard texture.
            public String backgroundTex;

            // the 2 blueish marker fill textures.
            public String fillTexGame;
            public String fillTexMenu;

            // the minimum and maximum outline widths used.
            public float minEdgeGame;
            public float maxEdgeGame;
            public float minEdgeMenu;
            public float maxEdgeMenu;
        }
        static GameMode mode = GameMode.Menu;

        // private for everything, use the addSkin function instead.
        private static Hashtable availableSkins = new Hashtable();
        private static GameSkin mCurrentSkin;

        // application handles to graphics device and content.
        static GraphicsDevice graphicsDevice;
        static ContentManager content;
        static Effect mScreenSketchEffect;

        // the offscreen render target so we don't have to process every draw call.
        static RenderTarget2D mRT;

        // need a sprite batch for drawing a 2d screen after.
        static SpriteBatch mSpriteBatch;

        // use a different tan/brown cardboard texture for the background.
        static Texture2D mBGTex;

        // use a blueish marker texture for fill.
        static Texture2D mFillTexGame;
        static Texture2D mFillTexMenu;

        // Forst just pass on an initial color buffer clear.
        static Color mClearColor;
        static Color mTextColor;

        // Need to periodically update the time in order to simulate the brush wiggle.
        // Update right now at 12.5 fps.
        static float mTimeUpdateLeft;
        static float mTimeUpdateDelta;

        // store this for setting the effect params
        static float mTime = 0;

        // We don't want the lines completely static, so we
        // change the edge width dynamically on a sin function.
        static float mMinEdgeWidth;
        static float mMaxEdgeWidth;

        // the scroll can be set and passed to the shader to make a bendy background effect.
        static Vector2 backScroll = Vector2.Zero;

        // bool outlines on/off
        static bool enabled = true;

        /// <summary>
        /// called once to load the sketch effect and set up all the various paramaters.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="c"></param>
        public static void loadContentAndInit(GraphicsDevice d, ContentManager c)
        {
            graphicsDevice = d;
            content = c;

            mSpriteBatch = new SpriteBatch(d);

            // Create some objects to make setting up the display easier.
            PresentationParameters param = graphicsDevice.PresentationParameters;


            // Get the effect
            mScreenSketchEffect = content.Load<Effect>(@"Assets/Shaders/screensketch");
            // for pixel offset
            mScreenSketchEffect.Parameters["screenSize"].SetValue(new Vector2(param.BackBufferWidth, param.BackBufferHeight));

            // The target matches the back buffer size and format, so finish can draw it 1:1 at the
            // origin and screenSize lets the shader step one pixel at a time.
            mRT = new RenderTarget2D(graphicsDevice, param.BackBufferWidth, param.BackBufferHeight,
                1, param.BackBufferFormat, param.MultiSampleType, param.MultiSampleQuality);

            // Need to initialize the outline width
            // We could also change the parameters for the textures used.
            mScreenSketchEffect.Parameters["edgeWidth"].SetValue(2.0f);

            // Initialize the time update rate. 12.5 fps.
            mTimeUpdateLeft = mTimeUpdateDelta = 0.08f;

            // Placeholder wobble range until setSkin or Mode copies the skin's own widths in; with
            // these, update swings edgeWidth between 0.5 and 2.
            mMinEdgeWidth = 0.5f;
            mMaxEdgeWidth = 2;

            // Restarts the wobble phase so the cosine begins at its peak, giving the maximum edge
            // width.
            mTime = 0;
        }

        /// <summary>
        /// store a skin that can use used for rendering
        /// </summary>
        /// <param name="techniqueName">the name of the technique in the .fx file</param>
        /// <param name="bgTexName">the file name of the background texture</param>
        /// <param name="fillTexGame">the file name of the fill texture</param>
        /// <param name="fillTexMenu">the file name of the menu fill texture</param>
        /// <param name="clearColor">the initial color used to clear the screen.</param>
        /// <param name="textColor">the color used to overlay on top of the background.</param>
        /// <param name="minEdgeGame"></param>
        /// <param name="maxEdgeGame"></param>
        /// <param name="minEdgeMenu"></param>
        /// <param name="maxEdgeMenu"></param>
        public static void addSkin(String techniqueName, String bgTexName, String fillTexGame, String fillTexMenu, Color clearColor, Color textColor, float minEdgeGame, float maxEdgeGame, float minEdgeMenu, float maxEdgeMenu)
        {
            GameSkin skin = new GameSkin();

            skin.ClearColor = clearColor;
            skin.BaseTextColor = textColor;
            skin.backgroundTex = bgTexName;
            skin.fillTexMenu = fillTexMenu;
            skin.fillTexGame = fillTexGame;
            skin.minEdgeGame = minEdgeGame;
            skin.maxEdgeGame = maxEdgeGame;
            skin.minEdgeMenu = minEdgeMenu;
            skin.maxEdgeMenu = maxEdgeMenu;

            // The indexer overwrites an existing entry, so adding a name twice keeps only the last
            // skin.
            availableSkins[techniqueName] = skin;
        }

        /// <summary>
        /// Set the current skin to use in rendering by the name.
        /// Also loads the new textures.
        /// </summary>
        /// <param name="techniqueName">the name of the technique in the .fx file</param>
        public static void setSkin(ref String techniqueName)
        {
            // An unknown name is silently ignored: the previous skin, textures and technique stay
            // in place and nothing is saved.
            if (availableSkins.Contains(techniqueName))
            {
                mCurrentSkin = (GameSkin)availableSkins[techniqueName];
                
                // load the new textures.
                mBGTex = content.Load<Texture2D>(@"Assets/Textures/" + mCurrentSkin.backgroundTex);
                mFillTexGame = content.Load<Texture2D>(@"Assets/Textures/" + mCurrentSkin.fillTexGame);
                mFillTexMenu = content.Load<Texture2D>(@"Assets/Textures/" + mCurrentSkin.fillTexMenu);

                // store colors
                mClearColor = mCurrentSkin.ClearColor;
                mTextColor = mCurrentSkin.BaseTextColor;

                // set the textures and edge widths
                updateTextures();
                // Both helpers read the current mode, so they must run after the textures and skin
                // are stored here.
                updateEdgeWidths();

                // set the current technique and save it.
                mScreenSketchEffect.CurrentTechnique = mScreenSketchEffect.Techniques[techniqueName];
                // Only a name that exists in the table reaches the save settings, so a saved name
                // can be passed back to setSkin.
                GameSaveSettings.Settings.FullScreenEffect = techniqueName;
            }
        }

        /// <summary>
        /// Updates the edge width based on parameters
        /// </summary>
        private static void updateEdgeWidths()
        {
            // Game mode uses the game widths; every other mode falls back to the menu widths.
            mMinEdgeWidth = (mode == GameMode.Game) ? mCurrentSkin.minEdgeGame : mCurrentSkin.minEdgeMenu;
            mMaxEdgeWidth = (mode == GameMode.Game) ? mCurrentSkin.maxEdgeGame : mCurrentSkin.maxEdgeMenu;
        }

        /// <summary>
        /// Updates the new skins based on parameters
        /// </summary>
        private static void updateTextures()
        {
            mScreenSketchEffect.Parameters["paperTexture"].SetValue(mBGTex);
            // The fill texture follows the mode, so changing Mode must call this again to switch
            // between game and menu fill.
            mScreenSketchEffect.Parameters["fillTexture"].SetValue(mode == GameMode.Game ? mFillTexGame : mFillTexMenu);
        }

        
        /// <summary>
        /// update the stub so the timing variable is updated
        /// </summary>
        /// <param name="elapsed"></param>
        public static void update(float elapsed)
        {
            // Time advances in fixed 0.08 s steps (12.5 per second) rather than every frame,
            // giving a jerky hand-drawn wobble instead of smooth motion.
            mTimeUpdateLeft -= elapsed;
            if (mTimeUpdateLeft < 0)
            {
                mTime += mTimeUpdateDelta;
                // The remainder is reset, not carried over, so a long frame triggers only one step
                // and any overshoot is dropped.
                mTimeUpdateLeft = mTimeUpdateDelta;

                // Scaled by 20, so each 0.08 s step moves the shader time by 1.6.
                mScreenSketchEffect.Parameters["time"].SetValue(mTime * 20);

                // set the edge width, also on a wave
                mScreenSketchEffect.Parameters["edgeWidth"].SetValue(mMinEdgeWidth + ((0.5f + (float)Math.Cos(mTime) * 0.5f) * (mMaxEdgeWidth - mMinEdgeWidth)));
            }
        }

        /// <summary>
        /// Begin setting the rendering target for screensketch.
        /// Clears the buffer with whatever the current background color is.
        /// </summary>
        public static void begin()
        {
            // Check if the line effect is disabled, we will use the back buffer instead of
            // the render target to save time. If so we still need to clear the scene though.
            if (enabled)
                graphicsDevice.SetRenderTarget(0, mRT);

            // Cleared on both paths so the disabled path, which draws straight to the back buffer,
            // still starts from the skin colour.
            graphicsDevice.Clear(mClearColor);
        }

        /// <summary>
        /// Renders the scene once complete so we can fill and do other rendering later.
        /// </summary>
        public static void finish()
        {
            // If line effect is on, draw the render target to the back buffer
            if (enabled)
            {
                // The target must be unbound before its texture is read or the back buffer drawn
                // to.
                graphicsDevice.SetRenderTarget(0, null);

                // Draw the outputs
                mScreenSketchEffect.Parameters["sceneTexture"].SetValue(mRT.GetTexture());
                
                // need to pass the back scroll for a relatavistic background effect
                mScreenSketchEffect.Parameters["carVel"].SetValue(backScroll);

                // Blending off, since the full-screen quad replaces the whole back buffer.
                mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);

                mScreenSketchEffect.Begin();
                // The pass starts after SpriteBatch.Begin so the sprite batch's own state set-up
                // does not override the effect's pixel shader.
                mScreenSketchEffect.CurrentTechnique.Passes[0].Begin();

                mSpriteBatch.Draw(mRT.GetTexture(), Vector2.Zero, Color.White);

                // Deferred sorting means the quad is submitted in End, so the pass must still be
                // active here and ended only afterwards.
                mSpriteBatch.End();
                mScreenSketchEffect.CurrentTechnique.Passes[0].End();
                mScreenSketchEffect.End();
            }
        }

        /// <summary>
        /// enables or disables the very SLOW full screen shader.
        /// </summary>
        public static bool Enabled
        {
            get {return enabled;}
            set {enabled = value;}
        }

        /// <summary>
        /// Get the parameter-modified current time vaue
        /// </summary>
        public static float Time
        {
            get { return mTime; }
        }

        /// <summary>
        /// the background scroll passed to the shader for the bendy background effect
        /// </summary>
        public static Vector2 BackScroll
        {
            set { backScroll = value; }
            get { return backScroll; }
        }

        /// <summary>
        /// returns the scene as a 2d texture so it can be displayed on screen during loading
        /// </summary>
        public static Texture2D RenderTargetAsTexture
        {
            get
            {
                // just to get around an annoying error
                graphicsDevice.Textures[0] = null;
                // The copy is a separate texture, so it stays valid after the next begin draws
                // into the render target again.
                Texture2D returnTex = new Texture2D(graphicsDevice,
                    mRT.Width, mRT.Height, 1,
                    TextureUsage.None, SurfaceFormat.Color);

                Color[] data = new Color[returnTex.Width * returnTex.Height];
                mRT.GetTexture().GetData(data);
                returnTex.SetData(data);

                return returnTex;
            }
        }

        /// <summary>
        /// Only the phase is reset; the shader values change at the next step in update.
        /// </summary>
        public static void resetTime()
        {
            mTime = 0.0f;
        }

        /// <summary>
        /// sets whether this stuff should render the menu or the game.. affects parameters and textures.
        /// </summary>
        public static GameMode Mode
        {
            set
            {
                // The mode must be stored before both helpers run, since they select by it.
                mode = value;
                updateTextures();
                updateEdgeWidths();
            }
        }

        public static Color TextColor
        {
            get {return mTextColor; }
        }
    }
}
