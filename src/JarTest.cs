using UnityEngine;

/// <summary>
/// Launches a native Android screen once, on Start.
/// </summary>
public class JarTest : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Debug.Log ("&&&&&&&&&---Start");

		AndroidJavaClass classPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject actividad = classPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass classActividad = new AndroidJavaClass("com.example.actividad.MainActivity");

		// Hands the running Unity activity to MainActivity's static launchActivity.
		classActividad.CallStatic("launchActivity", actividad);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
