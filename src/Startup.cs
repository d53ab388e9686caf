using UnityEngine;

public class Startup : MonoBehaviour {

	private void Awake()
	{
		// configurar las screen locks
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		
		// prealocar memoria
		MemoryUtils.Preallocate(7);

		// cargar la configuración
		ConfigParams.Instance.LoadSettings();
	}
}
