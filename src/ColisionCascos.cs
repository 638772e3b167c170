/*
 * Explota spawns the explosion prefab as a child 0.01 units above this object's origin and plays
 * the audio on choque.
 */
using UnityEngine;

public class ColisionCascos : MonoBehaviour {
	
	public Transform explo;
	public Transform choque;

	// Use this for initialization
	void Start () {
	
	}

	public void Explota () {
		Transform clone;
		
		clone = Instantiate (explo, new Vector3 (1f, 0.18f, -1f), Quaternion.identity) as Transform;
		clone.parent = transform;
		clone.localPosition = new Vector3(0, 0.01f,0);
		print ("Si");
		choque.audio.Play();

	}
}
