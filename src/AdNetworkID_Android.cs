/// <summary>
/// The Android ad network and store IDs. Placeholders: set the real ones before a release.
/// </summary>
public static class AdNetworkID_Android {

	public const string HEYZAP_PUBLISHER_ID = "YOUR_HEYZAP_PUBLISHER_ID";
	public const string PACKAGE_NAME = "YOUR_PACKAGE_NAME";
}
