/*
 * Drags an object with Fire1. A press on this object's collider starts the drag, a release
 * anywhere ends it, and while dragging the object follows the pointer at a fixed distance from the
 * main camera.
 */
using UnityEngine;

public class DragControl : MonoBehaviour {
	
	public Transform target;
	private bool dragStart;
	private Vector3 screenPoint;
	private Vector3 offset;
	
	// Use this for initialization
	void Start () {
		if (target == null) {
			Debug.Log ("No se ha definido un target se usara el mismo transform");
			// Falls back to this object, so target is never null after Start.
			target = this.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (this.collider.Raycast(ray, out hit, 10000))
			{
				Debug.Log("dragStart true");
				dragStart = true;
				// The screen z is the target's depth from the camera, and the drag stays at that
				// depth.
				screenPoint = Camera.main.WorldToScreenPoint(target.gameObject.transform.position);
				// The offset keeps the grabbed point under the pointer, so the pivot does not jump
				// to the cursor.
				offset = target.gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
			}
		} else if (Input.GetButtonUp("Fire1"))
		{
			dragStart = false;
			Debug.Log("dragStart false");
			
		}
		
		if (dragStart) {
			Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
			// This moves this object's own transform; when target was left unset, that is the same
			// object.
			transform.position = curPosition;
		}
	}
}
