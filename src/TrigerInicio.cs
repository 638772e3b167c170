using UnityEngine;

public class TrigerInicio : MonoBehaviour {

	// Use this for initialization
	void Start () {
		print("Start Targetini");
		// Find returns null when no child is named VideoPortadaFeb, and this line then throws.
		transform.Find("VideoPortadaFeb").transform.GetComponent<MovieControl>().StartPlay(string.Empty);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
