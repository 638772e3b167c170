/*
 * Over timeToComplete seconds, raises the _Cutoff value of this object's material from 0 to about
 * 1.
 */
using UnityEngine;
using System.Collections;

public class LoadStartScene : MonoBehaviour {
	public int timeToComplete = 3;
		
	// Use this for initialization
	void Start () {
		StartCoroutine (RadialProgress (timeToComplete));
	}
	
	IEnumerator RadialProgress (float time)
	{
		// For example, time 3 gives a rate of about 0.333 per second, so i reaches 1 after roughly
		// three seconds of frames.
		float rate = 1f / time;
		float i = 0f;
		while (i < 1f) {
			i += Time.deltaTime*rate;
			renderer.material.SetFloat("_Cutoff",i);
			yield return 0;
		}
	}


}
