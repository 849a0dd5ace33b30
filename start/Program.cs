namespace Start
{
    /// <summary>
    /// The start: registers the scenes and the persistent objects prefab, loads the Launch level and runs frames
    /// until the game is online (exit 0) or has gone offline (exit 1), then quits as the engine would.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames run at most (the game's own timeouts are 30 s, 900 frames).</summary>
        public const int MaxFrames = 3000;

        /// <summary>Boots the game and reports its online state.</summary>
        public static int Main(string[] args)
        {
            GameScenes.RegisterAll();
            bool online = GameScenes.Boot(MaxFrames);
            // The engine sends OnApplicationQuit as the program ends (the game saves its profile then).
            UnityEngine.Engine.Quit();
            return online ? 0 : 1;
        }
    }
}
