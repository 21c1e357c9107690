// Stand-in for the iTween tween library: MoveTo, ScaleTo and ValueTo as components on the tweened
// object, advanced by the frame loop (Time.deltaTime); at the end the final value is applied and
// "oncomplete" is sent (on "oncompletetarget", else the tweened object), never inside the call that
// started the tween. A new tween of the same kind on an object replaces the running one; Stop kills
// silently.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>Stock order; customCurve (33) follows iTween.customEaseCurve.</summary>
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear,
		spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch,
		customCurve
	}

	/// <summary>The curve that EaseType.customCurve follows (time 0..1 to progress 0..1).</summary>
	public static AnimationCurve customEaseCurve;

	enum Kind { Move, Scale, Value }

	Kind kind;
	Hashtable args;
	bool killed;
	bool started;
	float delay;
	float duration;
	float elapsed;
	EaseType easeType;
	bool isLocal;
	object from;
	object to;

	/// <summary>Key, value, key, value...</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>"position" (Vector3), "islocal", "time", "delay", "easetype", "oncomplete"...</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	/// <summary>"scale" (Vector3, the local scale), "time", "delay", "easetype", "oncomplete"...</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	/// <summary>"from" and "to" (float or Vector3); each frame "onupdate" gets the current value.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	/// <summary>Kills every tween on target without applying an end value or calling anything.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Kill();
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.kind == kind)
				old.Kill();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args);
		tween.duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	void Kill()
	{
		this.killed = true;
		Destroy(this);
	}

	/// <summary>Takes the start value when the delay is over, as the object is then.</summary>
	void Begin()
	{
		this.started = true;
		switch (this.kind)
		{
			case Kind.Move:
				this.from = this.isLocal ? this.transform.localPosition : this.transform.position;
				this.to = this.args["position"];
				break;
			case Kind.Scale:
				this.from = this.transform.localScale;
				this.to = this.args["scale"];
				break;
			default:
				this.from = this.args["from"];
				this.to = this.args["to"];
				break;
		}
	}

	void Update()
	{
		if (this.killed)
			return;
		float dt = Time.deltaTime;
		if (!this.started)
		{
			this.delay -= dt;
			if (this.delay > 0f)
				return;
			dt = -this.delay;
			this.Begin();
		}
		this.elapsed += dt;
		float t = this.duration > 0f ? Mathf.Clamp01(this.elapsed / this.duration) : 1f;
		bool done = t >= 1f;
		this.Apply(done ? this.to : Interpolate(this.from, this.to, Ease(this.easeType, t)));
		if (!done)
			return;

		this.Kill();
		this.Send("oncomplete", this.args["oncompleteparams"]);
	}

	/// <summary>Sends the message named under key to the object under key + "target", else this object.</summary>
	void Send(string key, object value)
	{
		if (!this.args.Contains(key))
			return;
		GameObject receiver = this.args[key + "target"] as GameObject;
		if (receiver == null)
			receiver = this.gameObject;
		receiver.SendMessage((string)this.args[key], value, SendMessageOptions.DontRequireReceiver);
	}

	void Apply(object value)
	{
		switch (this.kind)
		{
			case Kind.Move:
				if (this.isLocal)
					this.transform.localPosition = (Vector3)value;
				else
					this.transform.position = (Vector3)value;
				break;
			case Kind.Scale:
				this.transform.localScale = (Vector3)value;
				break;
			default:
				this.Send("onupdate", value);
				break;
		}
	}

	static object Interpolate(object a, object b, float e)
	{
		if (a is Vector3)
		{
			Vector3 va = (Vector3)a;
			return va + ((Vector3)b - va) * e;
		}
		float fa = Convert.ToSingle(a);
		return fa + (Convert.ToSingle(b) - fa) * e;
	}

	/// <summary>Progress (0 at start, 1 at the end, may overshoot) for a time fraction t.</summary>
	static float Ease(EaseType type, float t)
	{
		int i = (int)type;
		if (type == EaseType.linear || type == EaseType.punch)
			return t;
		if (type == EaseType.spring)
			return 1f - Mathf.Cos(t * 4.5f * Mathf.PI) * (1f - t) * (1f - t);
		if (type == EaseType.customCurve)
			return customEaseCurve != null ? customEaseCurve.Evaluate(t) : t;

		// The rest come in threes (in, out, in-out) of one family: 0..20 then 23..31.
		int family = i <= 20 ? i / 3 : 7 + (i - 23) / 3;
		switch ((i <= 20 ? i : i - 23) % 3)
		{
			case 0: return EaseIn(family, t);
			case 1: return 1f - EaseIn(family, 1f - t);
			default: return t < 0.5f ? EaseIn(family, 2f * t) / 2f : 1f - EaseIn(family, 2f - 2f * t) / 2f;
		}
	}

	/// <summary>The ease-in curve of a family: quad, cubic, quart, quint, sine, expo, circ, bounce, back, elastic.</summary>
	static float EaseIn(int family, float t)
	{
		switch (family)
		{
			case 0: return t * t;
			case 1: return t * t * t;
			case 2: return t * t * t * t;
			case 3: return t * t * t * t * t;
			case 4: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case 7: return 1f - UITweener.BounceOut(1f - t);
			case 8: return t * t * (2.70158f * t - 1.70158f);
			default:
				if (t <= 0f || t >= 1f)
					return t;
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		}
	}
}
