// Stand-in for iTween (the tweening library): each tween is an iTween component on the tweened
// GameObject that moves, scales, rotates, punches or shakes it, or tweens a value, over game time
// (Time.deltaTime, or unscaled time with "ignoretimescale"), after an optional delay, with the
// eased curve asked for; "onstart", "onupdate" and "oncomplete" reach the named method on their
// target (the tweened GameObject unless "...target" is given) by SendMessage, as iTween does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Rotate, Value, PunchScale, PunchRotation, ShakePosition }

	enum ValueType { Float, Vector2, Vector3, Color }

	// A tween is runtime state only: a copy of a tweened object starts with an empty iTween,
	// which removes itself.
	[NonSerialized] Dictionary<string, object> m_Args;
	[NonSerialized] Kind m_Kind;
	[NonSerialized] bool m_From;
	[NonSerialized] bool m_Launched;
	[NonSerialized] bool m_Stopped;
	[NonSerialized] bool m_Running;
	[NonSerialized] int m_LaunchFrame;
	[NonSerialized] float m_DelayLeft;
	[NonSerialized] float m_Duration;
	[NonSerialized] float m_Elapsed;
	[NonSerialized] EaseType m_Ease;
	[NonSerialized] bool m_IsLocal;
	[NonSerialized] bool m_IgnoreTimeScale;
	[NonSerialized] Vector3 m_Start;
	[NonSerialized] Vector3 m_End;
	[NonSerialized] Quaternion m_StartRotation;
	[NonSerialized] Vector4 m_ValueFrom;
	[NonSerialized] Vector4 m_ValueTo;
	[NonSerialized] ValueType m_ValueType;

	// ----------------------------------------------------------------- public API

	/// <summary>Builds the argument table from name/value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs an even number of arguments (name, value pairs).");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, false);
	}

	/// <summary>Puts the object at position now and tweens it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		Launch(target, Hash("position", position, "time", time), Kind.Move, true);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Hash("scale", scale, "time", time), Kind.Scale, false);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, false);
	}

	/// <summary>Turns to "rotation" (Euler angles, or a Transform's rotation) the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, false);
	}

	/// <summary>Tweens "from" to "to" (float, Vector2, Vector3 or Color), sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value, false);
	}

	/// <summary>Adds a decaying wobble of up to amount to the local scale.</summary>
	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.PunchScale, false);
	}

	/// <summary>Adds a decaying wobble of up to amount (Euler degrees) to the local rotation.</summary>
	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.PunchRotation, false);
	}

	/// <summary>Jitters the position by up to amount on each axis, dying down to rest where it was.</summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.ShakePosition, false);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakePosition, false);
	}

	/// <summary>Stops every tween on the object where it stands; their oncomplete is not sent.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++)
			tweens[i].Kill();
	}

	/// <summary>Places the object at percent (0..1) along the curve through the path's points.</summary>
	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>
	/// The point at percent (0..1) along a Catmull-Rom curve through the path's points, each
	/// section between two points taking an equal share of the percent.
	/// </summary>
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		int n = path.Length;
		Vector3[] points = new Vector3[n + 2];
		for (int i = 0; i < n; i++)
			points[i + 1] = path[i].position;
		if (n == 1)
			return points[1];
		// The ends are extended by mirroring the neighbour, so the curve starts and ends on them.
		points[0] = points[1] + (points[1] - points[2]);
		points[n + 1] = points[n] + (points[n] - points[n - 1]);

		percent = Mathf.Clamp01(percent);
		int sections = n - 1;
		int section = Mathf.Min(Mathf.FloorToInt(percent * sections), sections - 1);
		float u = percent * sections - section;
		Vector3 a = points[section], b = points[section + 1], c = points[section + 2], d = points[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
			+ (2f * a - 5f * b + 4f * c - d) * (u * u)
			+ (-a + c) * u
			+ 2f * b);
	}

	/// <summary>Draws the path as an editor gizmo: nothing is drawn here.</summary>
	public static void DrawPath(Transform[] path)
	{
	}

	// ----------------------------------------------------------------- launching

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		if (target == null || args == null)
			return;
		Dictionary<string, object> cleaned = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in args)
			cleaned[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		// A new tween of a kind replaces the one of that kind already running on the object.
		if (kind != Kind.Value)
		{
			iTween[] running = target.GetComponents<iTween>();
			for (int i = 0; i < running.Length; i++)
			{
				if (running[i].m_Args != null && running[i].m_Kind == kind && !running[i].m_Stopped)
					running[i].Kill();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.m_Args = cleaned;
		tween.m_Kind = kind;
		tween.m_From = from;
		tween.m_Launched = true;
		tween.m_LaunchFrame = Time.frameCount;
		tween.m_Duration = Mathf.Max(0f, GetFloat(cleaned, "time", 1f));
		tween.m_DelayLeft = GetFloat(cleaned, "delay", 0f);
		tween.m_IsLocal = GetBool(cleaned, "islocal", false);
		tween.m_IgnoreTimeScale = GetBool(cleaned, "ignoretimescale", false);
		tween.m_Ease = EaseType.easeOutExpo;
		object ease;
		if (cleaned.TryGetValue("easetype", out ease))
		{
			if (ease is EaseType)
				tween.m_Ease = (EaseType)ease;
			else if (ease is string)
			{
				EaseType parsed;
				if (Enum.TryParse((string)ease, true, out parsed))
					tween.m_Ease = parsed;
			}
		}
		// A move from a point jumps there at once, before any delay.
		if (kind == Kind.Move && from)
		{
			Vector3 original = tween.CurrentPosition();
			tween.SetPosition(tween.TargetVector("position", original));
			tween.m_End = original;
		}
	}

	void Kill()
	{
		m_Stopped = true;
		Destroy(this);
	}

	// ----------------------------------------------------------------- running

	internal override void OnEngineUpdate()
	{
		if (m_Stopped)
			return;
		if (!m_Launched || m_Args == null)
		{
			Kill();
			return;
		}
		// Like a component added this frame, a tween takes its first step on the next frame.
		if (m_LaunchFrame == Time.frameCount)
			return;

		float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_Running)
		{
			m_DelayLeft -= dt;
			if (m_DelayLeft > 0f)
				return;
			dt = -m_DelayLeft;
			Begin();
			if (m_Stopped)
				return;
		}

		m_Elapsed += dt;
		float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
		Apply(t);
		SendCallback("onupdate", m_Kind == Kind.Value ? CurrentValue(t) : null);
		if (t >= 1f && !m_Stopped)
		{
			m_Stopped = true;
			SendCallback("oncomplete", null);
			Destroy(this);
		}
	}

	/// <summary>Takes the start values as they are when the delay ends, then sends onstart.</summary>
	void Begin()
	{
		m_Running = true;
		switch (m_Kind)
		{
			case Kind.Move:
				m_Start = CurrentPosition();
				if (!m_From)
					m_End = TargetVector("position", m_Start);
				ApplySpeed(Vector3.Distance(m_Start, m_End));
				break;
			case Kind.Scale:
				m_Start = transform.localScale;
				m_End = TargetVector("scale", m_Start);
				ApplySpeed(Vector3.Distance(m_Start, m_End));
				break;
			case Kind.Rotate:
				m_Start = m_IsLocal ? transform.localEulerAngles : transform.eulerAngles;
				m_End = TargetVector("rotation", m_Start);
				// Each angle goes the short way round.
				for (int i = 0; i < 3; i++)
					m_End[i] = m_Start[i] + Mathf.DeltaAngle(m_Start[i], m_End[i]);
				ApplySpeed(Vector3.Distance(m_Start, m_End));
				break;
			case Kind.Value:
				BeginValue();
				break;
			case Kind.PunchScale:
				m_Start = transform.localScale;
				m_End = GetVector("amount", Vector3.zero);
				break;
			case Kind.PunchRotation:
				m_StartRotation = transform.localRotation;
				m_End = GetVector("amount", Vector3.zero);
				break;
			case Kind.ShakePosition:
				m_Start = CurrentPosition();
				m_End = GetVector("amount", Vector3.zero);
				break;
		}
		SendCallback("onstart", null);
	}

	void ApplySpeed(float distance)
	{
		object speed;
		if (m_Args.TryGetValue("speed", out speed) && !m_Args.ContainsKey("time"))
		{
			float s = Convert.ToSingle(speed);
			m_Duration = s > 0f ? distance / s : 0f;
		}
	}

	void Apply(float t)
	{
		float e = Ease(m_Ease, t);
		switch (m_Kind)
		{
			case Kind.Move:
				SetPosition(t >= 1f ? m_End : m_Start + (m_End - m_Start) * e);
				break;
			case Kind.Scale:
				transform.localScale = t >= 1f ? m_End : m_Start + (m_End - m_Start) * e;
				break;
			case Kind.Rotate:
				Vector3 euler = t >= 1f ? m_End : m_Start + (m_End - m_Start) * e;
				if (m_IsLocal)
					transform.localEulerAngles = euler;
				else
					transform.eulerAngles = euler;
				break;
			case Kind.PunchScale:
				transform.localScale = m_Start + m_End * Punch(t);
				break;
			case Kind.PunchRotation:
				transform.localRotation = m_StartRotation * Quaternion.Euler(m_End * Punch(t));
				break;
			case Kind.ShakePosition:
				if (t >= 1f)
				{
					SetPosition(m_Start);
				}
				else
				{
					Vector3 reach = m_End * (1f - t);
					SetPosition(m_Start + new Vector3(
						UnityEngine.Random.Range(-reach.x, reach.x),
						UnityEngine.Random.Range(-reach.y, reach.y),
						UnityEngine.Random.Range(-reach.z, reach.z)));
				}
				break;
		}
	}

	// ----------------------------------------------------------------- values

	void BeginValue()
	{
		object from, to;
		m_Args.TryGetValue("from", out from);
		m_Args.TryGetValue("to", out to);
		m_ValueType = ValueTypeOf(from != null ? from : to);
		m_ValueFrom = ToVector4(from);
		m_ValueTo = ToVector4(to);
	}

	object CurrentValue(float t)
	{
		Vector4 v = t >= 1f ? m_ValueTo : m_ValueFrom + (m_ValueTo - m_ValueFrom) * Ease(m_Ease, t);
		switch (m_ValueType)
		{
			case ValueType.Vector2: return new Vector2(v.x, v.y);
			case ValueType.Vector3: return new Vector3(v.x, v.y, v.z);
			case ValueType.Color: return new Color(v.x, v.y, v.z, v.w);
			default: return v.x;
		}
	}

	static ValueType ValueTypeOf(object value)
	{
		if (value is Vector2) return ValueType.Vector2;
		if (value is Vector3) return ValueType.Vector3;
		if (value is Color) return ValueType.Color;
		return ValueType.Float;
	}

	static Vector4 ToVector4(object value)
	{
		if (value is Vector2) { Vector2 v = (Vector2)value; return new Vector4(v.x, v.y, 0f, 0f); }
		if (value is Vector3) { Vector3 v = (Vector3)value; return new Vector4(v.x, v.y, v.z, 0f); }
		if (value is Color) { Color c = (Color)value; return new Vector4(c.r, c.g, c.b, c.a); }
		if (value is IConvertible) return new Vector4(Convert.ToSingle(value), 0f, 0f, 0f);
		return Vector4.zero;
	}

	// ----------------------------------------------------------------- helpers

	Vector3 CurrentPosition()
	{
		return m_IsLocal ? transform.localPosition : transform.position;
	}

	void SetPosition(Vector3 position)
	{
		if (m_IsLocal)
			transform.localPosition = position;
		else
			transform.position = position;
	}

	/// <summary>
	/// The target for a move, scale or turn: the named entry (a Vector3, or a Transform's position,
	/// scale or Euler angles), with any "x", "y" or "z" entry overriding that axis.
	/// </summary>
	Vector3 TargetVector(string key, Vector3 current)
	{
		Vector3 target = current;
		object value;
		if (m_Args.TryGetValue(key, out value))
		{
			if (value is Vector3)
				target = (Vector3)value;
			else if (value is Vector2)
				target = (Vector2)value;
			else if (value is Quaternion)
				target = ((Quaternion)value).eulerAngles;
			else if (value is Transform)
			{
				Transform t = (Transform)value;
				if (key == "scale")
					target = t.localScale;
				else if (key == "rotation")
					target = m_IsLocal ? t.localEulerAngles : t.eulerAngles;
				else
					target = m_IsLocal ? t.localPosition : t.position;
			}
		}
		target.x = GetFloat(m_Args, "x", target.x);
		target.y = GetFloat(m_Args, "y", target.y);
		target.z = GetFloat(m_Args, "z", target.z);
		return target;
	}

	Vector3 GetVector(string key, Vector3 fallback)
	{
		object value;
		if (m_Args.TryGetValue(key, out value) && value is Vector3)
			return (Vector3)value;
		return fallback;
	}

	static float GetFloat(Dictionary<string, object> args, string key, float fallback)
	{
		object value;
		if (args.TryGetValue(key, out value) && value is IConvertible)
			return Convert.ToSingle(value);
		return fallback;
	}

	static bool GetBool(Dictionary<string, object> args, string key, bool fallback)
	{
		object value;
		if (args.TryGetValue(key, out value) && value is bool)
			return (bool)value;
		return fallback;
	}

	/// <summary>Sends the named callback ("onupdate", ...) to its target, with its value or "...params".</summary>
	void SendCallback(string callback, object value)
	{
		object method;
		if (!m_Args.TryGetValue(callback, out method) || !(method is string))
			return;
		GameObject target = gameObject;
		object targetValue;
		if (m_Args.TryGetValue(callback + "target", out targetValue) && targetValue is GameObject)
			target = (GameObject)targetValue;
		if (value == null)
			m_Args.TryGetValue(callback + "params", out value);
		if (target == null)
			return;
		if (value == null)
			target.SendMessage((string)method, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage((string)method, value, SendMessageOptions.DontRequireReceiver);
	}
}
