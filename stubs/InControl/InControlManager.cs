// Stand-in for InControl's InControlManager: the component of the "_InControl" object that the game
// spawns. The InputManager is updated by the engine stand-in each frame; this keeps the object
// across scene loads when asked and holds the manager's options.
using UnityEngine;

namespace InControl
{
	public class InControlManager : MonoBehaviour
	{
		public bool logDebugInfo = false;
		public bool dontDestroyOnLoad = true;

		void Awake()
		{
			if (dontDestroyOnLoad)
				DontDestroyOnLoad(gameObject);
			if (logDebugInfo)
				Debug.Log("InControl: manager started.");
		}
	}
}
