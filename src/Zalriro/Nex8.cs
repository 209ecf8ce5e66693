/*
 * Starts the tracking SDK's Tracker with the configured key at Start and reports an app open in
 * release mode. It then ends or restarts the tracking session as the app is paused or resumed.
 */
using UnityEngine;
using Nex8Tracking;

namespace Zalriro
{
    public class Nex8 : Velrono.Unity.MyMonoBehaviour
    {
	    void Start ()
	    {

            Tracker.Instance.Initialize(GameConfig.Nex8_Sdk_Key);

		    Tracker.Instance.OpenedApp();
		    Tracker.Instance.SetTrackingMode (Tracker.Mode.Release);
	    }

	    void OnApplicationPause(bool pause)
	    {
		    if(pause) {
			    Tracker.Instance.EndSession();
		    } else {
			    Tracker.Instance.StartSession();
		    }
	    }
    }
}
