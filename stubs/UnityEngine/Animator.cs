// Stand-in for the Unity engine's Animator (UnityEngine): a parameter store (bools, triggers, ints)
// with a current state name whose time advances by speed each frame. It plays no clips and fires no
// animation events.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime;
		public float length;

		public bool IsName(string name) { return name == this.name; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string stateName = "";
		float stateTime;

		public float speed = 1f;

		// Length in seconds of every state, as the stand-in has no clips.
		const float StateLength = 1f;

		T Get<T>(string name)
		{
			return parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		/// <summary>A trigger stays set (no state machine consumes it).</summary>
		public void SetTrigger(string name) { parameters[name] = true; }

		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }

		public void Play(string name) { Play(name, -1, 0f); }

		public void Play(string name, int layer, float normalizedTime)
		{
			stateName = name;
			stateTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime * StateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo
			{
				name = stateName,
				normalizedTime = stateTime / StateLength,
				length = StateLength,
			};
		}

		void Update()
		{
			stateTime += Time.deltaTime * speed;
		}
	}
}
