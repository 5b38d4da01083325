using System;
using System.IO;

namespace JelloCar.Utility
{
    /// <summary>
    /// Finds the game's files, which sit beside the executable.
    /// </summary>
    static class FileFinder
    {
        public static string getFullPathTo(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, path);
        }
    }
}
