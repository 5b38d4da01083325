using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Dorsalix;

namespace JelloCar {
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game {
        GraphicsDeviceManager graphics;

        ContentManager content;

        bool loaded;

        public Game1()
            : base() {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);

            graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;
            graphics.MinimumVertexShaderProfile = ShaderProfile.VS_1_1;

            // 540p game
            graphics.PreferredBackBufferWidth = 960;
            graphics.PreferredBackBufferHeight = 540;
            // Apply the requested back buffer size now; the size actually granted is read back
            // from the device in Initialize.
            graphics.ApplyChanges();

            // install xna gamer services component
            Components.Add(new GamerServicesComponent(this));

            // add the screen fader
            Components.Add(new Dorsalix.ScreenFader(this));
            Dorsalix.ScreenFader.FadeColor = Color.White;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize() {
            // Run base.Initialize first so the added components are initialized and the graphics
            // device exists before the systems below use it.
            base.Initialize();

            // With a variable time step, Update runs once per frame with real elapsed time, which
            // is why the step is clamped in Update.
            IsFixedTimeStep = false;

            Logger.writeString("Game1::Initialize - init save game settings");
            GameSaveSettings.init();

            Logger.writeString("Game1::Initialize - init simple quad");
            SimpleQuad.init(content);

            Logger.writeString("Game1::Initialize - load all content for FullScreenSketch");
            // Skin textures are loaded here, so this must run before any addSkin call.
            FullScreenSketch.loadContentAndInit(graphics.GraphicsDevice, content);
            FullScreenSketch.addSkin("Crayon", "paper", "fill", "fill2", Color.White, Color.Black, 1.0f, 2.0f, 0.5f, 0.5f);
            FullScreenSketch.addSkin("Vector", "paper2", "fill", "fill2", Color.Black, Color.White, 0.5f, 0.5f, 0.5f, 0.5f);
            FullScreenSketch.addSkin("Blueprint", "paper2", "fill", "fill2", Color.Black, Color.White, 1.0f, 1.0f, 0.2f, 0.2f);
            FullScreenSketch.addSkin("Graphic", "fill_graphic", "fill_graphic", "fill_graphic", Color.White, Color.Black, 2.0f, 2.0f, 0.5f, 0.5f);
            string currentSkin = "Crayon";
            // setSkin takes the name by ref, so it is passed through a local variable.
            FullScreenSketch.setSkin(ref currentSkin);

            Logger.writeString("Game1::Initialize - init replay manager");
            ReplayManager.init(graphics.GraphicsDevice, content);

            // init screen coords
            PresentationParameters pp = graphics.GraphicsDevice.PresentationParameters;
            // Use the real back buffer size, which may differ from the 960x540 that was requested.
            ScreenCoord.ScreenResolution = new Vector2(pp.BackBufferWidth, pp.BackBufferHeight);
            ScreenCoord.DesignResolution = new Vector2(800.0f, 600.0f);

            // init the sound system
            Logger.writeString("Game1::Initialize - init sound system");
            SoundManager.Initialize("Assets/Sounds/JelloCar_XACT_Project.xgs", "Assets/Sounds/JelloCar.xwb", "Assets/Sounds/JelloCar.xsb");

            // add splash screen
            ScreenManager.pushScreen(new Screen_Splash(), graphics.GraphicsDevice, content);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent() {
            SoundManager.Shutdown();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime) {
            // Allows the game to exit
            if (loaded == false)
                loaded = GameSaveSettings.load();

            // An empty screen stack ends the game, so progress is saved before Exit is requested.
            if (ScreenManager.ScreenCount == 0) {
                GameSaveSettings.save();
                this.Exit();
            }

            // Build seconds from whole seconds plus milliseconds, e.g. 0 s and 16 ms gives 0.016.
            float elapsedSec = gameTime.ElapsedRealTime.Seconds + (gameTime.ElapsedRealTime.Milliseconds / 1000.0f);
            // Cap the step at 1/60 s, so a 0.25 s stall advances the screens by only about 0.0167
            // s and the game slows down instead of taking one large step.
            elapsedSec = MathHelper.Clamp(elapsedSec, 0.0f, 1.0f/60.0f);

            // Frames that XNA flags as running slowly skip the screen update entirely, while
            // components still update below.
            if (gameTime.IsRunningSlowly == false)
                ScreenManager.update(elapsedSec);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime) {
            // Clear to the current skin's text color.
            graphics.GraphicsDevice.Clear(FullScreenSketch.TextColor);

            ScreenManager.draw(graphics.GraphicsDevice);

            base.Draw(gameTime);
        }
    }
}
