// Stand-in for iTween: each tween is a component on its target, run by Update (in real time where
// "ignoretimescale" is set), calling back onstart/onupdate/oncomplete by SendMessage.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutExpo }
	public enum LoopType { none }

	Hashtable args;
	bool isMove, started;
	object from, to;
	float time, delay, elapsed, lastRealTime;

	public static Hashtable Hash(params object[] a)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < a.Length; i += 2) h[a[i].ToString().ToLower()] = a[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool isMove)
	{
		// A new move replaces a running one on the same object, as iTween does.
		if (isMove)
			foreach (iTween t in target.GetComponents<iTween>())
				if (t.isMove) Destroy(t);
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.isMove = isMove;
		tween.time = args.Contains("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		bool realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		float dt = realTime ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		elapsed += dt;
		if (elapsed < delay) return;
		if (!started)
		{
			started = true;
			from = isMove ? (object)transform.position : args["from"];
			to = isMove ? args["position"] : args["to"];
			Callback("onstart", null);
		}
		float p = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		float e = Ease(p);
		object v = from is Vector3 ? (object)((Vector3)from + ((Vector3)to - (Vector3)from) * e)
			: System.Convert.ToSingle(from) + (System.Convert.ToSingle(to) - System.Convert.ToSingle(from)) * e;
		if (isMove) transform.position = (Vector3)v;
		else Callback("onupdate", v);
		if (p >= 1f)
		{
			Destroy(this);
			Callback("oncomplete", null);
		}
	}

	float Ease(float p)
	{
		object ease = args.Contains("easetype") ? args["easetype"] : EaseType.easeOutExpo;
		// Easing types other than linear and easeInQuad all fall back to easeOutExpo here, whereas
		// iTween gives each type its own curve.
		switch (ease.ToString())
		{
			case "linear": return p;
			case "easeInQuad": return p * p;
			default: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		}
	}

	void Callback(string name, object value)
	{
		if (!args.Contains(name)) return;
		GameObject target = args.Contains(name + "target") ? (GameObject)args[name + "target"] : gameObject;
		if (value == null) target.SendMessage((string)args[name]);
		else target.SendMessage((string)args[name], value);
	}
}
