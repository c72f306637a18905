/*
 * Keeps the sound setting and the rating counter in PlayerPrefs and plays named sounds by cloning
 * prefabs listed in AudioList. Each clone becomes a child of this object, which survives scene
 * loads, so the child list is the set of live sounds. Update removes finished one-shot clips, and
 * isPlaying, StopPlay and PausePlay find sounds by clip name.
 */
using UnityEngine;

public class ManData : MonoBehaviour
{
	private int music = 1;
	public int sound = 1;
	
	/// <summary>
	/// Nonzero once the player has answered the rating prompt with yes; AddRate then always returns
	/// false.
	/// </summary>
	private int irealrate;
	/// <summary>
	/// Counts AddRate calls; the prompt is offered at each multiple of five, and the counter then
	/// resets to 0.
	/// </summary>
	private int irate = -1;
	
	[System.Serializable]
	public class AudioData
	{
		[SerializeField]
		public string 			AudioName;
		[SerializeField]	
		public GameObject		go;
	}
	
	public System.Collections.Generic.List<AudioData> 		AudioList = new System.Collections.Generic.List<AudioData>();
	
	/// <summary>
	/// Starting from the stored -1, the first call makes 0 and returns true. Calls two to five make
	/// 1 to 4 and return false, and the sixth makes 5, resets to 0 and returns true. The counter is
	/// saved on every call.
	/// </summary>
	public bool AddRate()
	{
		if (irealrate == 0)
		{
			irate++;
			if (irate % 5 == 0)
			{
				irate = 0;
				PlayerPrefs.SetInt("GlowHockeyData_Rate", irate);
				return true;
			}
			else
			{	
				PlayerPrefs.SetInt("GlowHockeyData_Rate", irate);
			}
		}
		return false;
	}
	
	public void saverate(int i)
	{
		irealrate = i;
		PlayerPrefs.SetInt("GlowHockeyData_RealRate", i);
	}
	
	// Use this for initialization
	void Start()
	{
		// Defaults apply on the first run: sound on, rating counter at -1 and no rating given.
		sound = PlayerPrefs.GetInt("GlowHockeyData_Sound", 1);
		irate = PlayerPrefs.GetInt("GlowHockeyData_Rate", -1);
		irealrate = PlayerPrefs.GetInt("GlowHockeyData_RealRate", 0);
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Destroys at most one finished, non-looping sound per frame, so several finished clips
		// are cleared over several frames.
		int childs = transform.GetChildCount(); 
		for (int n =  childs - 1; n >= 0; n--) 
		{ 
			GameObject go = transform.GetChild(n).gameObject;
			AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
			if (!source.isPlaying && !source.loop)
			{
				DestroyObject(go);
				break;
			}
		}
	}
	
	/// <summary>
	/// Only writes PlayerPrefs; the sound field is left unchanged and is read back only in Start.
	/// </summary>
	public void SaveSound(int tsound)
	{
		PlayerPrefs.SetInt("GlowHockeyData_Sound", tsound);
	}
	
	/// <summary>
	/// Returns the go of the first AudioList entry with that name, or null if none matches.
	/// </summary>
	public GameObject FindObByName(string name)
	{
		foreach(AudioData ad in AudioList)
		{
			if (ad.AudioName == name)
			{
				return ad.go;
			}
		}
		return null;
	}
	
	//type [1:sound, 2:music]
	public void PlaySource(string audioname, bool loop = false, int type = 1)
	{
		// Type 1 plays only when sound is 1, and any other type only when music is 1; an unknown
		// name returns silently.
		bool bWork = false;
		if (type == 1)
		{
			if (sound == 1)
			{
				bWork = true;	
			}
		}
		else
		{
			if (music == 1)
			{
				bWork = true;	
			}
		}
		if (bWork)
		{
			GameObject asource = FindObByName(audioname);
			if (asource == null)
			{
				return;
			}
			GameObject prefab = null;
			// For type 2, an existing child with the same clip name is reused, so replaying music
			// restarts one source instead of stacking copies.
			if (type == 2)
			{
				int childs = transform.GetChildCount(); 
				for (int n =  childs - 1; n >= 0; n--) 
				{ 
					GameObject go = transform.GetChild(n).gameObject;
					AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
					if (source.clip.name == audioname)
					{
						prefab = go;
					}
				}
			}
			
			if (prefab == null)
			{
				prefab = Instantiate(asource) as GameObject;
			}
			AudioSource asc = (AudioSource) prefab.GetComponent(typeof(AudioSource));
			asc.loop = loop;
			asc.Play();
			// Each sound is moved to the Main Camera's pose, if that object exists, before being
			// parented here.
			GameObject go1 = GameObject.Find("Main Camera");
			if (go1 != null)
			{
				prefab.transform.position = new Vector3(go1.transform.position.x, go1.transform.position.y, go1.transform.position.z);
				prefab.transform.rotation = new Quaternion(go1.transform.rotation.x, go1.transform.rotation.y, go1.transform.rotation.z, go1.transform.rotation.w);
			}
			prefab.transform.parent = this.gameObject.transform;
		}
	}
	
	public bool isPlaying(string audioname)
	{
		int childs = transform.GetChildCount(); 
		for (int n =  childs - 1; n >= 0; n--) 
		{ 
			GameObject go = transform.GetChild(n).gameObject;
			AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
			if (source.clip.name == audioname)
			{
				return source.isPlaying;
			}
		}
		return false;
	}
	
	public void StopPlay(string audioname)
	{
		int childs = transform.GetChildCount(); 
		for (int n =  childs - 1; n >= 0; n--) 
		{ 
			GameObject go = transform.GetChild(n).gameObject;
			AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
			// Only a looping source is destroyed, and the loop stops at the first one; one-shot
			// matches are just stopped and left for Update to remove.
			if ((source.isPlaying || source.loop) && source.clip.name == audioname)
			{
				source.Stop();
				if (source.loop)
				{
					DestroyObject(go);
					break;
				}
			}
		}
	}
	
	public void PausePlay(string audioname)
	{
		int childs = transform.GetChildCount(); 
		for (int n =  childs - 1; n >= 0; n--) 
		{ 
			GameObject go = transform.GetChild(n).gameObject;
			AudioSource source = (AudioSource)go.GetComponent(typeof(AudioSource));
			if (source.isPlaying && source.clip.name == audioname)
			{
				source.Pause();
			}
		}
	}
}
