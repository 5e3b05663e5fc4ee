// Stand-in for the iTween tween library: each static call adds an iTween component that moves, scales,
// rotates, shakes or punches the object over "time" seconds (after "delay", eased by "easetype", looped
// by "looptype", in local space with "islocal"), then sends "oncomplete" with "oncompleteparams" to
// "oncompletetarget" (its own object unless given).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string type;
	string method;
	Hashtable args;
	float time = 1f;
	float delay = 0f;
	string easeType = "easeoutexpo";
	string loopType = "none";
	bool isLocal = false;
	bool started = false;
	float elapsed = 0f;
	Vector3 from;
	Vector3 to;
	Vector3 amount;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2)
		{
			table[pairs[i].ToString().ToLowerInvariant()] = pairs[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Launch(target, "move", "to", Hash("position", position, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, "move", "by", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, "scale", "to", Hash("scale", scale, "time", time));
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", "by", args);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, "shake", "position", Hash("amount", amount, "time", time));
	}

	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, "punch", "rotation", Hash("amount", amount, "time", time));
	}

	// Stops (removes) the tweens of that type ("move", "scale", "rotate", "shake", "punch") on target.
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.type == type.ToLowerInvariant())
			{
				tween.enabled = false;
				Destroy(tween);
			}
		}
	}

	static void Launch(GameObject target, string type, string method, Hashtable args)
	{
		Stop(target, type);
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.method = method;
		tween.args = lower;
		// Only "time" sets duration here; iTween also accepts "speed" instead, which this stub
		// ignores.
		if (lower.Contains("time")) tween.time = System.Convert.ToSingle(lower["time"]);
		if (lower.Contains("delay")) tween.delay = System.Convert.ToSingle(lower["delay"]);
		if (lower.Contains("easetype")) tween.easeType = lower["easetype"].ToString().ToLowerInvariant();
		if (lower.Contains("looptype")) tween.loopType = lower["looptype"].ToString().ToLowerInvariant();
		if (lower.Contains("islocal")) tween.isLocal = (bool)lower["islocal"];
	}

	Vector3 ReadVector(string key, Vector3 current)
	{
		Vector3 v = args.Contains(key) ? (Vector3)args[key] : current;
		if (args.Contains("x")) v.x = System.Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = System.Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = System.Convert.ToSingle(args["z"]);
		return v;
	}

	Vector3 Value
	{
		get
		{
			switch (type)
			{
				case "move": return isLocal ? transform.localPosition : transform.position;
				case "scale": return transform.localScale;
				case "shake": return isLocal ? transform.localPosition : transform.position;
				default: return transform.localEulerAngles;
			}
		}
		set
		{
			switch (type)
			{
				case "move":
				case "shake":
					if (isLocal) transform.localPosition = value; else transform.position = value;
					break;
				case "scale":
					transform.localScale = value;
					break;
				default:
					transform.localEulerAngles = value;
					break;
			}
		}
	}

	void Begin()
	{
		from = Value;
		if (method == "by")
		{
			Vector3 by = ReadVector("amount", Vector3.zero);
			// RotateBy counts whole turns.
			to = from + ((type == "rotate") ? by * 360f : by);
		}
		else if (method == "to")
		{
			to = ReadVector((type == "scale") ? "scale" : "position", from);
		}
		else
		{
			amount = ReadVector("amount", Vector3.zero);
			to = from;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (!started)
		{
			if (elapsed < delay)
			{
				return;
			}
			elapsed -= delay;
			started = true;
			Begin();
		}

		float t = (time > 0f) ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t);
		if (t < 1f)
		{
			return;
		}

		if (loopType == "loop")
		{
			elapsed = 0f;
			Value = from;
		}
		else if (loopType == "pingpong")
		{
			elapsed = 0f;
			Vector3 swap = from;
			from = to;
			to = swap;
		}
		else
		{
			Complete();
		}
	}

	void Apply(float t)
	{
		if (type == "shake")
		{
			float fade = 1f - t;
			Value = (t < 1f) ? from + new Vector3(
				Random.Range(-amount.x, amount.x) * fade,
				Random.Range(-amount.y, amount.y) * fade,
				Random.Range(-amount.z, amount.z) * fade) : from;
		}
		else if (type == "punch")
		{
			// A decaying swing that comes back to the start.
			float swing = Mathf.Sin(t * Mathf.PI * 4f) * (1f - t);
			Value = from + amount * swing;
		}
		else
		{
			float e = Ease(t);
			Value = from + (to - from) * e;
		}
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case "linear":
				return t;
			case "easeoutexpo":
				return (t >= 1f) ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case "easeinoutexpo":
				if (t <= 0f || t >= 1f) return t;
				return (t < 0.5f) ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
			case "easeinoutback":
				{
					float s = 1.70158f * 1.525f;
					float u = t * 2f;
					if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
					u -= 2f;
					return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
				}
		}
		// Any other ease type runs linear in this stub, while iTween has many more curves, such as
		// easeInQuad and spring.
		return t;
	}

	void Complete()
	{
		enabled = false;
		Destroy(this);
		// Only oncomplete is sent here; iTween also sends onstart and onupdate callbacks, which
		// this stub ignores.
		if (!args.Contains("oncomplete"))
		{
			return;
		}
		string message = args["oncomplete"].ToString();
		GameObject receiver = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		if (args.Contains("oncompleteparams"))
		{
			receiver.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
