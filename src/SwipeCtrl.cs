/*
 * Detects a horizontal swipe from touch input. When a touch ends, a move of at least 60 pixels to
 * the right runs every animation in animDer, and the same distance to the left runs every
 * animation in animIzq.
 */
using UnityEngine;

public class SwipeCtrl : MonoBehaviour {
	private Vector2 fpVector;
	private Vector2 lpVector;
	private float timeTouch;
	private bool tocado;
	public RunAnimationV4 animDer;
	public RunAnimationV4 animIzq;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// All touches share one start and end pair, so with several fingers the latest Began
		// overwrites the start point.
		foreach (Touch touch in Input.touches){
			
			if (touch.phase == TouchPhase.Began){
				fpVector = touch.position;
				lpVector = touch.position;
				tocado = true;
			}
			else
				if (touch.phase == TouchPhase.Moved ){
				lpVector = touch.position;
				Debug.Log("Moved. "+lpVector);
			}
			else
				if(touch.phase == TouchPhase.Ended && tocado){
				tocado = false;
				Debug.Log("Touch Ended");
				
				// A negative difference means the finger moved right. For example, 100 to 200
				// gives -100, which runs animDer.
				if(fpVector.x - lpVector.x <= -60f){
					animDer.RunAnim();
				}
				else if (fpVector.x - lpVector.x >= 60f){
					animIzq.RunAnim();
				}
				
			}
		}

	}
}
