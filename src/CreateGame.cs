/*
 * Runs one match: it spawns the player and AI paddles, counts down before play, keeps both scores
 * and ends the match when either side reaches seven. Goals arrive through the public AddAiGoal and
 * AddPlayGoal. Each goal resets both paddles and updates a score sprite. It then either plays a
 * growing and shrinking goal banner, whose iTween completion chain (FadeDisplay, DisplayOut,
 * DisplayOver) leads into a fresh countdown, or it calls GameOVer. Pausing freezes the Sphere
 * object's Rigidbody and stores its velocities, and ResumeGame sets bPause so the end of the
 * countdown restores them. GuiScript is told about pause and game over, and it calls back into
 * ResumeGame and ReplayGame.
 */
using UnityEngine;

public class CreateGame : MonoBehaviour
{	
	public GameObject AiObj;
	public GameObject PlayerObj;
	public GameObject GoalObj;
	public GameObject BackObj;
	public GameObject ParObj;
	
	/// <summary>
	/// Score sprites: Num1exs shows AiNum and Num2exs shows PlayNum, each as the atlas frame
	/// "nums1_" followed by the score.
	/// </summary>
	private exSprite Num1exs;
	private exSprite Num2exs;
	private GameObject ParentObj;
	
	/// <summary>
	/// -1 means the countdown is running, 0 means play, 1 means paused or a goal banner, and
	/// 3 means game over. Update only advances the countdown while the value is below zero.
	/// </summary>
	public int GameState = -1;
	
	public int AiNum = 0;
	public int PlayNum = 0;
	/// <summary>
	/// A side wins on reaching this score; a goal that brings a count up to it ends the match
	/// instead of showing the banner.
	/// </summary>
	private int MaxNum = 7;
	
	/// <summary>
	/// Sphere velocities captured by PauseGame and written back when the countdown started by
	/// ResumeGame finishes.
	/// </summary>
	private Vector3 saveVelocity;
	private Vector3 saveAngularVelocity;
	
	private ManData MD;
	
	private GameObject TimeObj;
	
	/// <summary>
	/// Time.fixedTime of the last countdown step; Update takes another step each time 0.5 seconds
	/// have passed since it.
	/// </summary>
	private float BeginTime;
	
	/// <summary>
	/// Countdown value, shown as the frame "s_countdown" followed by the number. StartTime sets 3,
	/// so play begins after three half-second steps, about 1.5 seconds.
	/// </summary>
	private int TimeCount;
	
	/// <summary>
	/// Set only by ResumeGame, so the end of a countdown restores the Sphere's motion after a pause
	/// but not after a goal or a replay.
	/// </summary>
	private bool bPause;	
	
	/// <summary>
	/// Glow effects for the eight border segments, four on each side; BorderGlow picks one by
	/// position.
	/// </summary>
	private itfade LUFade;
	private itfade LTFade;
	private itfade LBFade;
	private itfade LLFade;
	
	private itfade RUFade;
	private itfade RTFade;
	private itfade RBFade;
	private itfade RLFade;
	
	public void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		bPause = false;
		// Finds the shared ManData by its "data" tag; every sound call below goes through it.
		GameObject go = GameObject.FindGameObjectWithTag("data");	
		MD = (ManData)go.GetComponent(typeof(ManData));
		GameState = -1;
		
		// The countdown, goal banner and overlay objects are looked up by name and hidden until
		// they are needed.
		TimeObj = GameObject.Find("NumTime");
		TimeObj.active = false;
		
		GoalObj = GameObject.Find("GameResult");
		GoalObj.active = false;
		
		BackObj = GameObject.Find("Back");
		BackObj.active = false;
		
		ParentObj = GameObject.Find("Par");
		
		AiNum = 0;
		PlayNum = 0;
		Num1exs = (exSprite)GameObject.Find("Num1").GetComponent(typeof(exSprite));
		
		Num1exs.SetSprite(Num1exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+AiNum));
		Num2exs = (exSprite)GameObject.Find("Num2").GetComponent(typeof(exSprite));
		
		Num2exs.SetSprite(Num2exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+PlayNum));
		
		LUFade = (itfade)GameObject.Find("BorderLU1Glow").GetComponent(typeof(itfade));
		LTFade = (itfade)GameObject.Find("BorderLT1Glow").GetComponent(typeof(itfade));
		LBFade = (itfade)GameObject.Find("BorderLB1Glow").GetComponent(typeof(itfade));
		LLFade = (itfade)GameObject.Find("BorderLL1Glow").GetComponent(typeof(itfade));
		
		RUFade = (itfade)GameObject.Find("BorderRU1Glow").GetComponent(typeof(itfade));
		RTFade = (itfade)GameObject.Find("BorderRT1Glow").GetComponent(typeof(itfade));
		RBFade = (itfade)GameObject.Find("BorderRB1Glow").GetComponent(typeof(itfade));
		RLFade = (itfade)GameObject.Find("BorderRL1Glow").GetComponent(typeof(itfade));
		
		// Replaces the prefab references with the spawned instances, so later code moves these
		// copies; the goal methods reuse the same two start positions.
		PlayerObj = Instantiate(PlayerObj, new Vector3(1.20173f, -0.6114149f, 0.06867553f), Quaternion.identity) as GameObject;
		AiObj = Instantiate(AiObj, new Vector3(1.20173f, -0.6114149f, 4.753047f), Quaternion.identity) as GameObject;
	
		// GameState is already -1, so Update begins stepping this opening countdown.
		StartTime();
	}
	
	// Update is called once per frame
	void Update()
	{
		// On Android the Escape key pauses only during active play (GameState 0) and opens the
		// pause menu in GuiScript.
		if (Application.platform == RuntimePlatform.Android)
		{
	    	if (Input.GetKeyDown(KeyCode.Escape)) 
			{	
				MD.PlaySource("buttons");
				if (GameState == 0)
				{
					PauseGame();
					GuiScript tgs = (GuiScript) GameObject.Find("GUI").GetComponent(typeof(GuiScript));
					tgs.ToPause();
				}
			}
		}
		
		if (GameState < 0)
		{
			// With TimeCount at 3 the shown digit goes 2, then 1, and play begins on the third
			// step.
			if (Time.fixedTime - BeginTime >= 0.5)
			{
				BeginTime = Time.fixedTime;
				TimeCount--;
				if (TimeCount > 0)
				{
					exSprite exsTime = (exSprite)TimeObj.GetComponent(typeof(exSprite));
					exsTime.SetSprite(exsTime.atlas, exsTime.atlas.GetIndexByName("s_countdown"+TimeCount));
				}
				else
				{
					TimeObj.active = false;
					GameState = 0;
					// Resets the input axes so play starts from zero input.
					Input.ResetInputAxes();
					// After a pause the Sphere was left kinematic. This turns physics back on,
					// restores the stored velocities and wakes the body.
					if (bPause == true)
					{
						bPause = false;
						Rigidbody rigi = (Rigidbody)GameObject.Find("Sphere").GetComponent(typeof(Rigidbody));
						rigi.isKinematic = false;
						rigi.velocity = saveVelocity;
						rigi.angularVelocity = saveAngularVelocity;
						rigi.WakeUp();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restarts the countdown at 3 from the current time and shows its first digit. Callers set
	/// GameState to -1 so that Update advances it.
	/// </summary>
	public void StartTime()
	{
		BeginTime = Time.fixedTime;
		TimeCount = 3;
		TimeObj.active = true;
		exSprite exsTime = (exSprite)TimeObj.GetComponent(typeof(exSprite));
		exsTime.SetSprite(exsTime.atlas, exsTime.atlas.GetIndexByName("s_countdown3"));
	}

	/// <summary>
	/// Credits a goal to the AI: plays the sound, returns both paddles to their start positions and
	/// updates the AI score sprite.
	/// </summary>
	public void AddAiGoal()
	{
		MD.PlaySource("inhole");	
		AiNum++;
		PlayerObj.transform.position = new Vector3(1.20173f, -0.6114149f, 0.06867553f);
		AiObj.transform.position = new Vector3(1.20173f, -0.6114149f, 4.753047f);
		Num1exs.SetSprite(Num1exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+AiNum));
		// If this goal reaches MaxNum the match ends, so the goal banner is skipped.
		if (AiNum < MaxNum)
		{
			GameState = 1;	
			GoalObj.active = true;
			
			// Places the banner on the AI side in z and shrinks it to almost nothing so
			// FadeDisplay can grow it.
			GoalObj.transform.position = new Vector3(GoalObj.transform.position.x, GoalObj.transform.position.y, 3.929826f);
			GoalObj.transform.localScale = new Vector3(0.00005f, 0.00005f, 0.00005f);
			exSprite exsState = (exSprite)GoalObj.GetComponent(typeof(exSprite));
			exsState.SetSprite(exsState.atlas, exsState.atlas.GetIndexByName("s_goal_computer"));
			FadeDisplay();
		}
		else
		{
			MD.PlaySource("failsd");
			GameOVer();
		}
	}
	
	/// <summary>
	/// State 3 stops the countdown and the Escape pause. This also shows the back overlay and tells
	/// GuiScript to draw the result.
	/// </summary>
	public void GameOVer()
	{
		GameState = 3;
		BackObj.active = true;
		GuiScript tgs = (GuiScript) GameObject.Find("GUI").GetComponent(typeof(GuiScript));
		tgs.ToOver();
	}
	
	/// <summary>
	/// Starts a new match after game over: a countdown first, then both scores and their sprites go
	/// back to zero.
	/// </summary>
	public void ReplayGame()
	{
		GameState = -1;
		StartTime();
		BackObj.active = false;
		
		AiNum = 0;
		PlayNum = 0;
		Num1exs.SetSprite(Num1exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+AiNum));
		Num2exs.SetSprite(Num2exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+PlayNum));
	}

	/// <summary>
	/// Mirror of AddAiGoal for the player's score, with the banner placed on the player side and a
	/// different end sound.
	/// </summary>
	public void AddPlayGoal()
	{		
		MD.PlaySource("inhole");	
		PlayNum++;
		PlayerObj.transform.position = new Vector3(1.20173f, -0.6114149f, 0.06867553f);
		AiObj.transform.position = new Vector3(1.20173f, -0.6114149f, 4.753047f);
		Num2exs.SetSprite(Num2exs.atlas, Num1exs.atlas.GetIndexByName("nums1_"+PlayNum));
		
		if (PlayNum < MaxNum)
		{
			GameState = 1;	
			GoalObj.active = true;
			
			GoalObj.transform.position = new Vector3(GoalObj.transform.position.x, GoalObj.transform.position.y, 0.863205f);
			GoalObj.transform.localScale = new Vector3(0.00005f, 0.00005f, 0.00005f);
			exSprite exsState = (exSprite)GoalObj.GetComponent(typeof(exSprite));
			exsState.SetSprite(exsState.atlas, exsState.atlas.GetIndexByName("s_goal"));
			FadeDisplay();
		}
		else
		{
			MD.PlaySource("sucesssd");
			GameOVer();
		}
	}
	
	/// <summary>
	/// End of the goal banner chain: hides the banner and starts the countdown to the next point.
	/// </summary>
	public void ReStartGame()
	{
		GoalObj.active = false;
		GameState = -1;
		StartTime();
	}
	
	/// <summary>
	/// Grows the banner from 0.00005 to 0.005, a factor of 100, over 0.8 seconds. iTween then calls
	/// DisplayOut on this object by name, so renaming that method breaks the chain.
	/// </summary>
	public void FadeDisplay()
	{	
		//iTween engine
        iTween.ScaleTo(GoalObj, iTween.Hash("scale", new Vector3(0.005f, 0.005f, 0.005f), 
									"time", 0.8f, 
									"easetype",   iTween.EaseType.easeOutExpo,
									"delay", 0,
									"oncompletetarget", gameObject,
									"oncomplete", "DisplayOut"));
	}

	/// <summary>
	/// Waits 1 second, then shrinks the banner back over 0.8 seconds and calls DisplayOver, so a
	/// banner lasts about 0.8 + 1 + 0.8 = 2.6 seconds.
	/// </summary>
	public void DisplayOut()
	{
		iTween.ScaleTo(GoalObj, iTween.Hash("scale", new Vector3(0.00005f, 0.00005f, 0.00005f), 
									"time", 0.8f, 
									"easetype",   iTween.EaseType.easeOutExpo,
									"delay", 1f,
									"oncompletetarget", gameObject,
									"oncomplete", "DisplayOver"));
	}

	public void DisplayOver()
	{
		ReStartGame();
	}
	
	/// <summary>
	/// Freezes the Sphere by making it kinematic after saving its velocities; GameState 1 keeps
	/// Update from stepping the countdown.
	/// </summary>
	public void PauseGame()
	{
		GameState = 1;	
		BackObj.active = true;
		Rigidbody rigi = (Rigidbody)GameObject.Find("Sphere").GetComponent(typeof(Rigidbody));
		saveVelocity = rigi.velocity;
		saveAngularVelocity = rigi.angularVelocity;
		
		rigi.isKinematic = true;
	}

	/// <summary>
	/// Starts the countdown with bPause set, so the Sphere resumes its saved motion only when the
	/// countdown ends.
	/// </summary>
	public void ResumeGame()
	{
		GameState = -1;
		bPause = true;
		StartTime();
		BackObj.active = false;
	}
	
	/// <summary>
	/// Spawns a ParObj instance at pos under the Par object, but only while Par has fewer than five
	/// children.
	/// </summary>
	public void CreatePar(Vector3 pos)
	{
		if (ParentObj.transform.childCount < 5)
		{
			GameObject prefab = Instantiate(ParObj, pos, Quaternion.identity) as GameObject;
			prefab.transform.parent = ParentObj.transform;
		}
	}
	
	/// <summary>
	/// Picks one of eight border glows. An x below 1.202495 picks the left set, otherwise the
	/// right. A z above 5.028068 gives U, above 2.410649 gives T, below -0.1858287 gives B, and
	/// anything else gives L. For example, pos (1.0, 0, 3.0) lights LTFade.
	/// </summary>
	public void BorderGlow(Vector3 pos)
	{
		if (pos.x < 1.202495f)
		{
			if (pos.z > 2.410649f)
			{
				if (pos.z > 5.028068f)
				{
					LUFade.StartGlow();
				}
				else
				{
					LTFade.StartGlow();
				}
			}
			else if (pos.z < -0.1858287f)
			{
				LBFade.StartGlow();
			}
			else
			{
				LLFade.StartGlow();
			}
		}
		else
		{
			if (pos.z > 2.410649f)
			{
				if (pos.z > 5.028068f)
				{
					RUFade.StartGlow();
				}
				else
				{
					RTFade.StartGlow();
				}
			}
			else if (pos.z < -0.1858287f)
			{
				RBFade.StartGlow();
			}
			else
			{
				RLFade.StartGlow();
			}
		}
	}
	
	public void SphereGlow()
	{
		// Plays the hit sound only while fewer than five objects carry the "hitcount" tag; the
		// glow starts every time.
		if (GameObject.FindGameObjectsWithTag("hitcount").Length < 5)
		{
			MD.PlaySource("hitsd");
		}
		GameObject sgo = GameObject.Find("sptex2");
		itfade sgf = (itfade)sgo.GetComponent(typeof(itfade));
		sgf.StartGlow();
	}

	/// <summary>
	/// Like SphereGlow and AiGlow, this finds its object by name on every call.
	/// </summary>
	public void PlayerGlow()
	{
		GameObject sgo = GameObject.Find("pltex2");
		itfade sgf = (itfade)sgo.GetComponent(typeof(itfade));
		sgf.StartGlow();
	}
	
	public void AiGlow()
	{
		GameObject sgo = GameObject.Find("Aitex2");
		itfade sgf = (itfade)sgo.GetComponent(typeof(itfade));
		sgf.StartGlow();
	}
}
