// Stand-in for Chronos' Singleton<T>: the one live instance of a component type, found in the scene
// or, when there is none, made on a new GameObject.
using UnityEngine;

namespace Chronos
{
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		static T s_Instance;
		static bool s_MadeHere;

		/// <summary>The live instance: the first one awoken, else one found, else a new one.</summary>
		public static T instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<T>();
					s_MadeHere = false;
					if (s_Instance == null)
					{
						s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
						s_MadeHere = true;
					}
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// The first instance awoken stays the instance; but one made here only because it was asked
		/// for too early gives way to the scene's own (e.g. the game's Timekeeper prefab) when it wakes.
		/// </summary>
		protected virtual void Awake()
		{
			if (s_Instance == null)
			{
				s_Instance = (T)this;
				s_MadeHere = false;
			}
			else if (s_Instance != this && s_MadeHere)
			{
				Destroy(s_Instance.gameObject);
				s_Instance = (T)this;
				s_MadeHere = false;
			}
		}

		internal static void ResetInstance()
		{
			s_Instance = null;
			s_MadeHere = false;
		}
	}
}
