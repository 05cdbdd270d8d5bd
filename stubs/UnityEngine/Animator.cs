// Plain stand-in for the engine's animator: it holds its parameters and the name of its current state; it plays no clips and raises no events.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		string currentState = "";

		// A stable hash of the name (FNV-1a), the same in every run.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash ^= c;
				hash *= 16777619;
			}
			return (int)hash;
		}

		// A trigger is a bool parameter that stays set until reset.
		public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }

		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { bool v; bools.TryGetValue(StringToHash(name), out v); return v; }

		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(StringToHash(name), out v); return v; }

		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public int GetInteger(string name) { int v; ints.TryGetValue(StringToHash(name), out v); return v; }

		public void Play(string stateName)
		{
			currentState = stateName;
		}

		// There is no controller to look in, so every state is taken to exist.
		public bool HasState(int layerIndex, int stateID)
		{
			return true;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(currentState);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;

		public float normalizedTime;
		public float length;
		public bool loop;

		public AnimatorStateInfo(string stateName)
		{
			this.stateName = stateName;
			normalizedTime = 0;
			length = 1;
			loop = false;
		}

		public int shortNameHash { get { return Animator.StringToHash(stateName ?? ""); } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + stateName); } }

		public bool IsName(string name)
		{
			return name == stateName || name == "Base Layer." + stateName;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}
}
