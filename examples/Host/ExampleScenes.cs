namespace Host
{
    /// <summary>The example scenes shipped with the code's outside libraries.</summary>
    public static class ExampleScenes
    {
        public static void Register()
        {
        }
    }
}
