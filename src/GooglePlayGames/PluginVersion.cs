namespace GooglePlayGames
{
    public class PluginVersion
    {
        /// <summary>
        /// Integer and string forms of the plugin version; keep both in step when either changes.
        /// </summary>
        public const int VersionInt = 2306;
        public const string VersionString = "0.9.02";

		/// <summary>
		/// The minimum GMS core version code the plugin will work with.
		/// </summary>
        public const long MinGmsCoreVersionCode = 4452000L;

        public PluginVersion()
        {
        }
    }
}
