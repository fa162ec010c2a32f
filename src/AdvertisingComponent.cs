/*
 * Shows Appodeal non-skippable video ads: Awake exposes the instance statically, initializes the
 * SDK and registers this object for video callbacks, and closing a video makes Menu reset its
 * advert state.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdvertisingComponent : MonoBehaviour,INonSkippableVideoAdListener {

    public static AdvertisingComponent component;
    public NGUIAnimWindow windowAdsPay;
    string key = "YOUR_APPODEAL_APP_KEY"; 
    void Awake ()
    {
        component = this;
        Appodeal.disableNetwork ("mailru");
        Appodeal.initialize(key,128);
        Appodeal.setNonSkippableVideoCallbacks (this);
    }

    public void ShowVideo  ()
    {
        Appodeal.show (128);
        // The stored count is parsed, incremented and saved back; on reaching "5" the pay window
        // opens and the count restarts, so the window appears on every fifth call.
        string str = (int.Parse (DataSystem.GetVariable ("AdvertCount", "0")) + 1).ToString ();
        DataSystem.SetVariable ("AdvertCount", str);
        if (DataSystem.GetVariable ("AdvertCount", "0") == "5") {
            windowAdsPay.WindowActivate ();
            DataSystem.SetVariable ("AdvertCount", "0");
        }
    }

    #region INonSkippableVideoAdListener implementation

    public void onNonSkippableVideoLoaded ()
    {
      
    }

    public void onNonSkippableVideoFailedToLoad ()
    {
       
    }

    public void onNonSkippableVideoShown ()
    {
      
    }

    public void onNonSkippableVideoFinished ()
    {
        Appodeal.hide (8);
    }

    public void onNonSkippableVideoClosed ()
    {
        Menu.component.IsPay = false;
        Menu.component.AdvertReset ();
    }

    #endregion
}
