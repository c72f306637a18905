// Small working replacement of the iTween library, written from its callers in src/ and not from
// iTween itself: Hash, and ScaleTo, MoveTo (along a path) and RotateTo, each a tween that runs frame
// by frame as a component on its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		easeInOutExpo,
		easeInOutBack
	}

	private string kind;
	private Hashtable args;
	private float elapsed;
	private bool begun;
	private Vector3 from;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "path", args);

	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotation", args);

	private static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
	}

	private float Number(string key, float absent) => args.Contains(key) ? Convert.ToSingle(args[key]) : absent;

	void Update()
	{
		elapsed += Time.deltaTime;
		float delay = Number("delay", 0);
		if (elapsed < delay)
		{
			return;
		}
		if (!begun)
		{
			begun = true;
			from = kind == "scale" ? transform.localScale : transform.localEulerAngles;
		}
		float t = (elapsed - delay) / Number("time", 1);
		bool pingPong = "pingPong".Equals(args["looptype"]);
		// A ping-pong tween goes out on even legs and back on odd ones, for ever.
		bool back = pingPong && t % 2 > 1;
		t = pingPong ? (back ? 2 - t % 2 : t % 2) : Math.Min(t, 1);
		float e = Ease(t);
		if (kind == "path")
		{
			FollowPath(e, back);
		}
		else if (kind == "scale")
		{
			transform.localScale = Vector3.LerpUnclamped(from, (Vector3)args["scale"], e);
		}
		else
		{
			transform.localEulerAngles = Vector3.LerpUnclamped(from, (Vector3)args["rotation"], e);
		}
		if (!pingPong && t >= 1)
		{
			DestroyObject(this);
			if (args["oncomplete"] is string method)
			{
				(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(method, null);
			}
		}
	}

	private float Ease(float t)
	{
		object type = args["easetype"] ?? EaseType.easeOutExpo;
		EaseType ease = type is string name ? Enum.Parse<EaseType>(name) : (EaseType)type;
		if (t == 0 || t == 1)
		{
			return t;
		}
		switch (ease)
		{
			case EaseType.easeOutExpo:
				return 1 - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, 10 - 20 * t) / 2;
			default:
				// easeInOutBack: it draws back a little before it leaves and overshoots before it arrives.
				const float s = 1.70158f * 1.525f;
				float u = 2 * t;
				if (u < 1)
				{
					return u * u * ((s + 1) * u - s) / 2;
				}
				u -= 2;
				return (u * u * ((s + 1) * u + s) + 2) / 2;
		}
	}

	// The object goes through the path's nodes in turn; orienttopath turns it to face the point
	// lookahead (a share of the path) further along its way.
	private void FollowPath(float e, bool back)
	{
		Vector3 here = PathPoint(e);
		transform.position = here;
		if (args["orienttopath"] is true)
		{
			float ahead = Number("lookahead", 0.05f);
			Vector3 look = PathPoint(back ? e - ahead : e + ahead);
			double dx = look.x - here.x, dy = look.y - here.y, dz = look.z - here.z;
			if (dx != 0 || dy != 0 || dz != 0)
			{
				transform.localEulerAngles = new Vector3((float)(-Math.Atan2(dy, Math.Sqrt(dx * dx + dz * dz)) * 180 / Math.PI), (float)(Math.Atan2(dx, dz) * 180 / Math.PI), 0);
			}
		}
	}

	private Vector3 PathPoint(float e)
	{
		Vector3[] nodes = (Vector3[])args["path"];
		float p = Mathf.Clamp(e, 0, 1) * (nodes.Length - 1);
		int i = Math.Min((int)p, nodes.Length - 2);
		return Vector3.LerpUnclamped(nodes[i], nodes[i + 1], p - i);
	}
}
