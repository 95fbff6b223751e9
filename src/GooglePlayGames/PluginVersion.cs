namespace GooglePlayGames
{
    public class PluginVersion
    {
        /// <summary>
        /// Nothing links this to VersionString, so both must be changed together.
        /// </summary>
        public const int VersionInt = 2321;
        public const string VersionString = "0.9.11";

	/*
	 * Minimum version code for Google Play Services (a.k.a. gmscore).
	 */
	public const long MinGmsCoreVersionCode = 6111000L;
    }
}
