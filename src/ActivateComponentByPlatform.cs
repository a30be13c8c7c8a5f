using UnityEngine;

public class ActivateComponentByPlatform : MonoBehaviour {


	public MonoBehaviour[] PCConsole;
	public MonoBehaviour[] ArcadeMachine;


	void Awake()
	{
		#if ARCADE_MACHINE_BUILD
		foreach(MonoBehaviour _script in ArcadeMachine)
		{
			_script.enabled = true;
		}
		#else
		foreach(MonoBehaviour _script in PCConsole)
		{
			_script.enabled = true;
		}
		#endif
	}

}
