// Stand-in for the Appodeal ads plugin (AppodealAds.Unity.Api.Appodeal, AppodealAds.Unity.Common listener): no ad is shown; show() runs the video listener through to closed at once.
using System.Collections.Generic;

namespace AppodealAds.Unity.Common
{
	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded();
		void onNonSkippableVideoFailedToLoad();
		void onNonSkippableVideoShown();
		void onNonSkippableVideoFinished();
		void onNonSkippableVideoClosed();
	}
}

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public class Appodeal
	{
		static INonSkippableVideoAdListener videoListener;

		// What the game passed in (stand-in only, for inspection).
		public static readonly List<string> DisabledNetworks = new List<string>();
		public static string AppKey { get; private set; }
		public static int AdTypes { get; private set; }

		public static void disableNetwork(string network)
		{
			DisabledNetworks.Add(network);
		}

		public static void initialize(string appKey, int adTypes)
		{
			AppKey = appKey;
			AdTypes = adTypes;
		}

		public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
		{
			videoListener = listener;
		}

		/// <summary>"Shows" the ad: the video listener hears loaded, shown, finished and closed, in that order, before this returns.</summary>
		public static bool show(int adTypes)
		{
			INonSkippableVideoAdListener listener = videoListener;
			if (listener != null)
			{
				listener.onNonSkippableVideoLoaded();
				listener.onNonSkippableVideoShown();
				listener.onNonSkippableVideoFinished();
				listener.onNonSkippableVideoClosed();
			}
			return true;
		}

		/// <summary>Nothing is on screen, so there is nothing to hide.</summary>
		public static void hide(int adTypes)
		{
		}
	}
}
