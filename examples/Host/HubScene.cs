namespace Host
{
    /// <summary>The hub's part of the startup scene.</summary>
    public static class HubScene
    {
        public static void Build()
        {
        }
    }
}
