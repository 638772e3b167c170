/*
 * Holds an inspector-assigned audio clip for the splash object; Awake is empty.
 */
using UnityEngine;

public class GO_SplashScripts : MonoBehaviour {
	public AudioClip shootSound;
	
	void Awake(){
	}
}
