// Stand-in for the ad service: adsJD, the ads script that the scenes hold, prints which ad it would
// show on standard output; UnityEngine.Advertisements answers a video at once with the set result.
using System;
using UnityEngine;

public class adsJD : MonoBehaviour
{
	public void requestInterstitialAd() => Console.WriteLine("ad: interstitial requested");
	public void showInterstitialAd() => Console.WriteLine("ad: interstitial shown");
	public void showBannerAd() => Console.WriteLine("ad: banner shown");
	public void removeBanner() => Console.WriteLine("ad: banner removed");
	public void ShowDefaultAd() => Console.WriteLine("ad: default ad shown");
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// How the next video ends; a test may set it.
		public static ShowResult result = ShowResult.Finished;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("ad: " + placementId + " shown");
			options.resultCallback(result);
		}
	}
}
