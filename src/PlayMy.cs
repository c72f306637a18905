/*
 * Wraps an Android Java object that handles ads, rating, sharing and vibration, and calls its
 * methods by name. Awake creates the object, writes its static configuration, initializes it and
 * can show an ad at once. Start passes this GameObject's name to the Java side, and AdFinish is a
 * public method that quits the application.
 */
using System;
using UnityEngine;

public class PlayMy : MonoBehaviour
{
    /// <summary>
    /// Static, so every PlayMy shares one Java object; each Awake replaces it.
    /// </summary>
    private static AndroidJavaObject jo;
    /// <summary>
    /// Tracks whether an interstitial was set up, so CallFreeFullAd releases it once for each
    /// CallFullAd.
    /// </summary>
    private static bool bFullAd;

    private Action<bool> mAuthCallback;

    public int Pos = 0;

    private void Awake()
    {
        jo = new AndroidJavaObject("com.quatatia.gamead.playads");
        // The static values are set before init is called.
        SetGameData();

        jo.Call("init");
        // A Pos above 0 shows the ad at that position as soon as the object wakes.
        if (Pos > 0)
        {
            PlayAd(Pos);
        }
    }

    private void SetGameData()
    {
        jo.SetStatic("GAME_SID", "AIRHOCKEY");
        jo.SetStatic("PREFER_KEY", "com.quatatia.glowhockey");
        jo.SetStatic("PREFERENCE_KEY", "com.quatatia.glowhockey.key");

        jo.SetStatic("AD_PID", "YOUR_ADMOB_BANNER_UNIT_ID");
        jo.SetStatic("AD_FULL", "YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
        jo.SetStatic("GAMEAD_ID", 3004);
        jo.SetStatic("MORE_GAME_URL", "market://search?q=pub:\"Example Studio\"");
        jo.SetStatic("GAME_LIST_URL", "http://gamead.example/game_ad/studio/game_list.txt");
        jo.SetStatic("GAME_IMG_URL_HEAD", "http://gamead.example/game_ad/studio/");
        jo.SetStatic("GAME_AD_FILE_SHOW", "gad_gs");
    }

    // Use this for initialization
    private void Start()
    {
        // Writes the GameObject name into the Java object's ObjectName static field.
        jo.SetStatic("ObjectName", transform.name);
    }

    public void CallShowFullAd()
    {
        jo.Call("displayInterstitialad");
    }

    public void CallFullAd()
    {
        jo.Call("adInterstitialInit");
        bFullAd = true;
    }

    public void CallFreeFullAd()
    {
        if (bFullAd)
        {
            jo.Call("adInterstitialFree");
            bFullAd = false;
        }
    }

    public void VibratorPhone(int itime)
    {
        jo.Call("ShakePhone", itime);
    }

    public void ShareGame(string gamename)
    {
        jo.Call("startShareActivity", gamename);
    }

    public void RateGame()
    {
        jo.Call("appStartRateActivity");	
    }
    
    public void MoreGame()
    {
    	jo.Call("gaShowMoreGame");
    }
    
    public void ExitApp()
    {
    	jo.Call("AdSplash");
    }
    
    /// <summary>
    /// pos is passed through unchanged; gamead uses 1 during play and 3 on the menus.
    /// </summary>
    public void PlayAd(int pos)
    {
    	jo.Call("DisplayAd", pos);
    }
    
    public void CloseAd()
    {
    	jo.Call("CloseAd");
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void AdFinish(string result)
    {
        // Ignores result and quits the application.
        Application.Quit();
    }
}
