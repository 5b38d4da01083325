using System;

namespace Dorsalix
{
    /// <summary>
    /// Writes the game's log, one line each, to standard output.
    /// </summary>
    public static class Logger
    {
        public static void writeString(string text)
        {
            Console.WriteLine(text);
        }
    }
}
