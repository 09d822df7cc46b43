/*
 * Connects to Tenjin at startup and again each time the app resumes from pause.
 */
using UnityEngine;
using GarnoNo;

public class TenjinSDKManager : MonoSingleton<TenjinSDKManager> 
{
	[HideInInspector]
	public BaseTenjin BaseTenjin;

	void Start()
	{
		BaseTenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
		BaseTenjin.Connect();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing does nothing; only the resume branch reconnects.
		if (pauseStatus)
		{
		}
		else
		{
			BaseTenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
			BaseTenjin.Connect();
		}
	}	
}
