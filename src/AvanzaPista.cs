using UnityEngine;

public class AvanzaPista : MonoBehaviour {

	
	/// <summary>
	/// Grows each frame, so the scrolling texture never stops.
	/// </summary>
	float offset = 0.0F;
	float scrollSpeed = -2.0F;
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		offset +=  Time.deltaTime * scrollSpeed;
		// At -2 per second the V offset moves two texture lengths each second.
		renderer.material.mainTextureOffset = new Vector2(1.0f, offset);
	}
}
