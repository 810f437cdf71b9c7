// Stand-ins for the ad services (Unity Ads, AdMob, Heyzap): they show nothing, and no ad is ever ready.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static void Initialize(string appId, bool testMode) { }
		public static bool isReady() { return false; }
		public static void Show() { }
	}
}

public static class AdMob {
	public static void showInterstitial() { }
}

public static class HeyzapAds {
	public static void start(string publisherId, int options) { }
}
