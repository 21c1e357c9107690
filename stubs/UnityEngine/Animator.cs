// Stand-in for the Unity engine's Animator (UnityEngine): a parameter store (bools, triggers, ints,
// floats) with a current state name whose time advances by speed each frame. It plays no clips and
// fires no animation events.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int hash;
		public float normalizedTime;
		public float length;

		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
	}

	public class Animator : Behaviour
	{
		// Per-instance state lives in a holder that knows its owner, so an Instantiate clone
		// (a shallow field copy) makes its own instead of sharing the original's.
		sealed class State
		{
			public object owner;
			public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		}

		State state;
		string stateName = "";
		float stateTime;

		public float speed = 1f;

		// Length in seconds of every state, as the stand-in has no clips.
		const float StateLength = 1f;

		Dictionary<string, object> Parameters
		{
			get
			{
				if (state == null || state.owner != (object)this) state = new State { owner = this };
				return state.parameters;
			}
		}

		T Get<T>(string name)
		{
			return Parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);
		}

		public void SetBool(string name, bool value) { Parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		/// <summary>A trigger stays set until ResetTrigger (no state machine consumes it).</summary>
		public void SetTrigger(string name) { Parameters[name] = true; }
		public void ResetTrigger(string name) { Parameters[name] = false; }

		public void SetInteger(string name, int value) { Parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }

		public void SetFloat(string name, float value) { Parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }

		public void Play(string name) { Play(name, -1, 0f); }
		public void Play(string name, int layer) { Play(name, layer, 0f); }

		public void Play(string name, int layer, float normalizedTime)
		{
			stateName = name;
			stateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * StateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo
			{
				hash = StringToHash(stateName),
				normalizedTime = stateTime / StateLength,
				length = StateLength,
			};
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = 17;
				foreach (char c in name ?? "") h = h * 31 + c;
				return h;
			}
		}

		void Update()
		{
			stateTime += Time.deltaTime * speed;
		}
	}
}
