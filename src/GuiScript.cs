/*
 * Draws the pause menu and the end-of-match screen with immediate-mode GUI, scaled to the screen
 * height, and routes their buttons back into CreateGame, ManData and gamead. CreateGame switches a
 * screen on through ToPause and ToOver, and the buttons switch it off again by setting state to 0.
 * After a match, either button first asks ManData.AddRate whether to show a rating prompt, which
 * replaces the result screen until it is answered.
 */
using UnityEngine;

public class GuiScript : MonoBehaviour
{
	public Texture PausePic;	
	public Texture WinPic;
	public Texture LostPic;
	public Texture RatePic;
	
	public GUIStyle ResumeStyle;
	public GUIStyle MenuStype;
	public GUIStyle ReplayStyle;
	
	public GUIStyle RateY;
	public GUIStyle RateN;
	/// <summary>
	/// 0 draws nothing, 1 draws the pause menu and 2 draws the result screen.
	/// </summary>
	private int state;
	private ManData MD;
	
	private bool bDisplayRate;
	
	// Use this for initialization
	void Start()
	{
		GameObject go = GameObject.FindGameObjectWithTag("data");	
		MD = (ManData)go.GetComponent(typeof(ManData));
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void ToPause()
	{
		state = 1;
		// Asks the camera's gamead to show the ad at position 3 along with the menu; position 1 is
		// requested again when play resumes.
		gamead gm = (gamead)GameObject.Find("Main Camera").GetComponent(typeof(gamead));
		if (gm)
		{
			gm.CallAdDisplay(3);
		}
	}
	
	public void ToOver()
	{
		state = 2;
		gamead gm = (gamead)GameObject.Find("Main Camera").GetComponent(typeof(gamead));
		gm.CallAdDisplay(3);
	}
	
    public void OnGUI()
	{
		// The layout is designed for an 854-pixel-high screen. At 1708 pixels, for example, every
		// size and offset doubles, while the buttons stay centred on Screen.width/2.
		float fwd = Screen.height / 854.0f;
		if (state == 1)
		{
			float ty = 360.0f;
			GUI.DrawTexture(new Rect(Screen.width/2-151.5f*fwd, ty*fwd, 303*fwd, 108*fwd), PausePic);
			if (GUI.Button(new Rect(Screen.width/2-278.0f/2*fwd, (ty + 108.0f + 20.0f)*fwd, 278.0f*fwd, 101.0f*fwd), System.String.Empty, MenuStype))
			{
				MD.PlaySource("buttons");	
				Application.LoadLevel("StartG");
			}
			if (GUI.Button(new Rect(Screen.width/2-278.0f/2*fwd, (ty + 108.0f + 20.0f+103.0f + 20.0f)*fwd, 278.0f*fwd, 101.0f*fwd), System.String.Empty, ResumeStyle))
			{
				MD.PlaySource("buttons");	
				CreateGame cg = (CreateGame) GameObject.Find("Main Camera").GetComponent(typeof(CreateGame));
				state = 0;
				cg.ResumeGame();
				gamead gm = (gamead)GameObject.Find("Main Camera").GetComponent(typeof(gamead));
				gm.CallAdDisplay(1);
			}
		}
		else if (state == 2)
		{
			if (!bDisplayRate)
			{
				float ty = 360.0f;
				CreateGame cg = (CreateGame) GameObject.Find("Main Camera").GetComponent(typeof(CreateGame));
				
				// A draw shows WinPic, since only a higher AI score shows LostPic.
				if (cg.AiNum > cg.PlayNum)
				{	
					GUI.DrawTexture(new Rect(Screen.width/2-275.0f*fwd, ty*fwd, 550*fwd, 189.0f*fwd), LostPic);
				}
				else
				{
					GUI.DrawTexture(new Rect(Screen.width/2-275.0f*fwd, ty*fwd, 550*fwd, 189.0f*fwd), WinPic);
				}
				if (GUI.Button(new Rect(Screen.width/2 - 278.0f/2*fwd, (ty+189.0f+20.0f)*fwd, 278.0f*fwd, 101.0f*fwd), System.String.Empty, ReplayStyle))
				{
					MD.PlaySource("buttons");
					// When ManData asks for a rating, the replay waits; after the prompt closes
					// the player must press the button again.
					bDisplayRate = MD.AddRate();
					if (!bDisplayRate)
			        {
						state = 0;    	
						cg.ReplayGame();
						gamead gm = (gamead)GameObject.Find("Main Camera").GetComponent(typeof(gamead));
						gm.CallAdDisplay(1);
					}
				}
				
				if (GUI.Button(new Rect(Screen.width/2 - 278.0f/2*fwd, (ty+189.0f+20.0f+101.0f+20.0f)*fwd, 278.0f*fwd, 101.0f*fwd), System.String.Empty, MenuStype))
				{
					MD.PlaySource("buttons");
					bDisplayRate = MD.AddRate();
					if (!bDisplayRate)
					{
						Application.LoadLevel("StartG");
					}
				}
			}
			else
			{
				float ty = 400;
				GUI.DrawTexture(new Rect((Screen.width-456*fwd)/2, ty*fwd, 456*fwd, 319*fwd), RatePic);
				
				// Yes records the rating through saverate(1), which stops all later prompts, and
				// asks gamead to open the rating flow.
				if (GUI.Button(new Rect((Screen.width-456*fwd)/2, ty*fwd+319*fwd+5*fwd, 228*fwd, 76*fwd), System.String.Empty, RateY))
				{
					MD.PlaySource("buttons");
					gamead gm = (gamead)GameObject.Find("Main Camera").GetComponent(typeof(gamead));
					MD.saverate(1);
					gm.CallRate();
					bDisplayRate = false;
				}
				// No only closes the prompt, and the result screen with its buttons shows again.
				if (GUI.Button(new Rect((Screen.width-456*fwd)/2+456*fwd-228*fwd, ty*fwd + 319*fwd+5*fwd, 228*fwd, 76*fwd), System.String.Empty, RateN))
				{
					MD.PlaySource("buttons");
					bDisplayRate = false;
				}
			}
		}	
	}
}
