// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Input: the keyboard is read from standard input,
// one line a frame naming the keys held in it ("Left Space"); no game pad is connected.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys { Space = 32, Left = 37, Right = 39, Escape = 27, X = 88, Y = 89, F3 = 114 }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        HashSet<Keys> held;

        internal KeyboardState(HashSet<Keys> held) { this.held = held; }

        public bool IsKeyDown(Keys key) { return held != null && held.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        static KeyboardState current;

        /// <summary>
        /// Starts a background thread that queues the lines of the reader, for Game.Run.
        /// </summary>
        internal static void listenTo(TextReader reader)
        {
            ConcurrentQueue<string> queue = lines = new ConcurrentQueue<string>();
            current = new KeyboardState();
            Thread thread = new Thread(() =>
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    queue.Enqueue(line);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Takes the next line waiting as the keys held this frame; none when no line waits.
        /// </summary>
        internal static void nextFrame()
        {
            HashSet<Keys> held = new HashSet<Keys>();
            string line;
            if (lines.TryDequeue(out line))
            {
                foreach (string name in line.Split(new[] { ' ', '\t', '\r' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    Keys key;
                    if (System.Enum.TryParse(name, out key))
                        held.Add(key);
                }
            }
            current = new KeyboardState(held);
        }

        public static KeyboardState GetState() { return current; }
    }

    public struct GamePadButtons
    {
        public ButtonState A { get { return ButtonState.Released; } }
        public ButtonState Back { get { return ButtonState.Released; } }
        public ButtonState Start { get { return ButtonState.Released; } }
        public ButtonState X { get { return ButtonState.Released; } }
        public ButtonState Y { get { return ButtonState.Released; } }
    }

    public struct GamePadDPad
    {
        public ButtonState Left { get { return ButtonState.Released; } }
        public ButtonState Right { get { return ButtonState.Released; } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get { return Vector2.Zero; } }
    }

    public struct GamePadTriggers
    {
        public float Left { get { return 0; } }
        public float Right { get { return 0; } }
    }

    /// <summary>
    /// The state of a pad that is not connected: every button released, sticks and triggers at rest.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected { get { return false; } }
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
        public GamePadDPad DPad { get { return new GamePadDPad(); } }
        public GamePadThumbSticks ThumbSticks { get { return new GamePadThumbSticks(); } }
        public GamePadTriggers Triggers { get { return new GamePadTriggers(); } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex) { return new GamePadState(); }
    }
}
