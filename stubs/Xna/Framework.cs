// Stand-in for XNA 3.1's Microsoft.Xna.Framework: the game loop, its components and the value
// types, with only the members the game calls. Nothing is shown on a screen.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One }

    public class GameTime
    {
        public GameTime(TimeSpan elapsedRealTime) { ElapsedRealTime = elapsedRealTime; }
        public TimeSpan ElapsedRealTime { get; private set; }
        /// <summary>
        /// Always false in this stub, while XNA reports true when a fixed-step game falls behind
        /// its target step.
        /// </summary>
        public bool IsRunningSlowly { get { return false; } }
    }

    public interface IGameComponent { void Initialize(); }

    public class GameComponentCollection : Collection<IGameComponent> { }

    public class GameServiceContainer : IServiceProvider
    {
        /// <summary>
        /// Gives null for every type in this stub, unlike XNA, which returns the service added for
        /// that type.
        /// </summary>
        public object GetService(Type serviceType) { return null; }
    }

    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game) { Game = game; }
        public Game Game { get; private set; }
        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game) { }
        public GraphicsDevice GraphicsDevice { get { return Game.graphicsManager.GraphicsDevice; } }
        public override void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    /// <summary>
    /// Runs Initialize, then Update and Draw once a frame until Exit. A frame lasts at least 17 ms
    /// of real time, and takes one line of standard input as the keys held in it.
    /// </summary>
    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphicsManager;
        bool exitRequested;

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public bool IsFixedTimeStep { get; set; }

        public void Run()
        {
            Keyboard.listenTo(Console.In);
            Initialize();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan frameStart = TimeSpan.Zero;
            while (!exitRequested)
            {
                // IsFixedTimeStep is stored but never read here: every frame waits for at least 17
                // ms of real time whatever it is set to, whereas XNA's fixed step calls Update on
                // its TargetElapsedTime schedule.
                while (clock.Elapsed - frameStart < TimeSpan.FromMilliseconds(17))
                    Thread.Sleep(1);
                TimeSpan now = clock.Elapsed;
                GameTime time = new GameTime(now - frameStart);
                frameStart = now;

                Keyboard.nextFrame();
                Update(time);
                if (!exitRequested)
                    Draw(time);
            }
            UnloadContent();
        }

        public void Exit() { exitRequested = true; }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in Components)
                component.Initialize();
            LoadContent();
        }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            // Every GameComponent is updated, in the order the collection holds them; XNA updates
            // only enabled components, ordered by UpdateOrder.
            foreach (IGameComponent component in Components)
                (component as GameComponent)?.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
            // Every DrawableGameComponent is drawn in collection order; XNA draws only visible
            // ones, ordered by DrawOrder.
            foreach (IGameComponent component in Components)
                (component as DrawableGameComponent)?.Draw(gameTime);
        }

        public void Dispose() { }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
            GraphicsDevice = new GraphicsDevice();
        }
        public GraphicsDevice GraphicsDevice { get; private set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;

        public void ApplyChanges()
        {
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
        }
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
        public float LengthSquared() { return X * X + Y * Y; }
        public void Normalize() { float l = Length(); X /= l; Y /= l; }

        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float amount) { return a + (b - a) * amount; }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.X / b.X, a.Y / b.Y); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a) : this() { R = r; G = g; B = b; A = a; }

        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }
        public byte A { get; private set; }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0, 255); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50, 255); } }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity { get { return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }; } }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;

        public static float Clamp(float value, float min, float max)
        {
            return value > max ? max : (value < min ? min : value);
        }
    }
}
