/*
 * Stores Unity's pause status in the public paused flag.
 */
using UnityEngine;

public class EventNotifications : MonoBehaviour {

	public bool paused;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		paused = pauseStatus;

	}

}
