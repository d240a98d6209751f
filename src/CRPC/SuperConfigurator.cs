namespace CRPC
{
    /// <summary>
    /// Build settings of the game.
    /// </summary>
    public static class SuperConfigurator
    {
        public const string BUNDLE_IDENTIFIER = "com.example.citysmash";
    }
}
