namespace JelloCar
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // Run blocks until the game exits; using then disposes it, even after an exception.
            using (var game = new Game1()) game.Run();
        }
    }
}
