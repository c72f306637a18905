using UnityEngine;

/// <summary>
/// A glow that StartGlow lights at full strength and that fades out by itself over fadeTime seconds.
/// </summary>
public class itfade : MonoBehaviour
{
	public float fadeTime = 0.5f;
	public float glow = 0;
	
	public void StartGlow()
	{
		glow = 1;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (glow > 0)
		{
			glow = Mathf.Clamp(glow - Time.deltaTime / fadeTime, 0, 1);
		}
	}
}
