using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Xunit;

// The game's state is static, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JelloCar.Tests
{
    /// <summary>
    /// The real Game1, run with a key script on standard input (one line a frame); it calls
    /// onFrame after each Update, with the log so far in Log, and stops itself 600 frames past
    /// the script's end, for a run that would not end.
    /// </summary>
    class GameRun : Game1
    {
        public const int TitleReady = 80;

        public Action onFrame = () => { };
        public int Frames;
        public StringWriter Log = new StringWriter();
        int mFrameLimit;

        public static string Blank(int frames)
        {
            return Hold("", frames);
        }

        public static string Hold(string keys, int frames)
        {
            return string.Concat(Enumerable.Repeat(keys + "\n", frames));
        }

        /// <summary>
        /// Runs the script through to the game's end and returns its log.
        /// </summary>
        public string run(string script)
        {
            mFrameLimit = script.Count(c => c == '\n') + 600;
            TextWriter console = Console.Out;
            Console.SetIn(new StringReader(script));
            Console.SetOut(Log);
            try
            {
                using (this) Run();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.True(Frames < mFrameLimit, "the game did not end by itself:\n" + Log);
            return Log.ToString();
        }

        /// <summary>
        /// How many times the log so far holds text.
        /// </summary>
        public int count(string text)
        {
            return Regex.Matches(Log.ToString(), Regex.Escape(text)).Count;
        }

        public static void deleteSave()
        {
            File.Delete(GameSaveSettings.SaveFilePath);
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Frames++;
            onFrame();
            if (Frames >= mFrameLimit)
                Exit();
        }
    }
}
