// Stand-in for the Appodeal ads plugin (AppodealAds.Unity.Api.Appodeal, AppodealAds.Unity.Common listener): no ad is shown; show() runs the video listener through to closed at once.

namespace AppodealAds.Unity.Common
{
	public interface INonSkippableVideoAdListener
	{
		void onNonSkippableVideoLoaded();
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

		// No ad network is reached, so there is nothing to set up.
		public static void disableNetwork(string network)
		{
		}

		public static void initialize(string appKey, int adTypes)
		{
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
