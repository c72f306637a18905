/*
 * Forwards ad, rating, share and close requests to a PlayMy component on a GameObject found by
 * name, looked up lazily and then cached. Only showing an ad retries, once a second, until that
 * component exists; every other request is dropped while it is missing. Destroying this object
 * closes the ad.
 */
using UnityEngine;

public class gamead : MonoBehaviour
{
    private PlayMy pm;
    public int posad = 1;    
    
	// Use this for initialization
	void Start()
	{
        pm = null;
        if (posad > 0)
        {
            CallAdDisplay(posad);
        }
	}
    
    /// <summary>
    /// Returns true once pm is set; until then it searches by name on every call.
    /// </summary>
    private bool GetAd()
    {
        if (pm == null)
        {
            GameObject go = GameObject.Find("GooglePlayAd");
            if (go)
            {
                pm = (PlayMy)go.GetComponent(typeof(PlayMy));
                if (pm)
                {
                    return true;
                }
            }
        }
        else
        {
            return true;
        }
        return false;
    }
    
    private void PCallAd()
    {
        if (GetAd())
            {
                pm.PlayAd(posad);
            }
            else
            {
                // Retries every second until PlayMy appears, with posad holding the last requested
                // position.
                Invoke("PCallAd", 1);
            }
    }
    
    public void FreeFullAd()
    {
        if (GetAd())
            {
                pm.CallFreeFullAd();
            }
    }
    
    /// <summary>
    /// Stores the position so that a pending retry shows the latest request.
    /// </summary>
    public void CallAdDisplay(int pos)
    {
        posad = pos;
        PCallAd();
    }

	public void CallAdClose()
	{
        if (GetAd())
        {
            pm.CloseAd();
        }
	}
	
	public void CallRate()
	{
        if (GetAd())
        {
            pm.RateGame();
        }
	}
    
    public void CallMoreActivity()
	{
        if (GetAd())
        {
            pm.MoreGame();
        }
	}
	
	public void CallAdSplash()
	{
        if (GetAd())
        {
            pm.ExitApp();
        }
	}
    
    public void CallGameAd()
	{
    }
    
    public void CallShareApp()
    {
        if (GetAd())
        {
            pm.ShareGame("I enjoy this game 'Glow Air Hockey',");
        }
    }
    
    public void DisplayLeader()
    {
    }

    void OnDestroy()
    {
        CallAdClose();
    }
}
