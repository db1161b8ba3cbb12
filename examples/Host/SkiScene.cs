namespace Host
{
    /// <summary>The game's part of the startup scene: what the Ski2D scene would hold.</summary>
    public static class SkiScene
    {
        public static void Build()
        {
        }
    }
}
