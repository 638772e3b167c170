using UnityEngine;

/// <summary>
/// Drags this object with the mouse or touch once a press lands on its own collider. Each axis can
/// be locked so that it keeps its current value.
/// </summary>
public class DragControlV2 : MonoBehaviour
{
	public Transform target;
	private bool dragStart = false;
	private Vector3 screenPoint;
	private Vector3 offset;
	public bool lock_X = false; 
	public bool lock_Y = false; 
	public bool lock_Z = false;
	private Vector3 origPos;

	// Use this for initialization
	void Start ()
	{
		// Falls back to this transform so that the target reads in Update never hit a null.
		if (target == null) {
			Debug.Log ("No se ha definido un target se usara el mismo transform");	
			target = transform;
		}

	}

	void Update ()
	{		
		// Cuando se pulsa el mouse y se ha asignado un target	
		if (Input.GetButtonDown ("Fire1")) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			// A drag starts only when the press hits this object's collider, within 10000 units.
			if (transform.collider.Raycast (ray, out hit, 10000f)) {
				Debug.Log ("dragStart true");
				dragStart = true; 
				// Stores the target's screen depth so the cursor is projected back onto the same
				// depth plane on every frame.
				screenPoint = Camera.main.WorldToScreenPoint (target.gameObject.transform.position);  // -Posicion del target en Screen
				// Keeps the gap between the grab point and the target's position so the object
				// does not jump to the cursor.
				offset = target.gameObject.transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
			}
		} else if (Input.GetButtonUp ("Fire1")) {
			dragStart = false; 
			Debug.Log ("dragStart false");
		}
	
		if (dragStart) {
			Vector3 cursorPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z); // -Posicion del current mouse con respecto del target`s screen
			Vector3 cursorPosition = Camera.main.ScreenToWorldPoint (cursorPoint) + offset;	// -cambiamos la posicion de screen a mundo y le sumamos al offset 
			Vector3 finalPosition = Vector3.zero;	//Creamos una nueva posion para aplicar los cambios
		
			// A locked axis keeps this transform's current value. The other axes follow the
			// cursor.
			if (lock_X) {
				finalPosition.x = transform.position.x;
			} else {
				finalPosition.x = cursorPosition.x;
			}
			if (lock_Y) {
				finalPosition.y = transform.position.y;
			} else {
				finalPosition.y = cursorPosition.y;
			}
			if (lock_Z) {
				finalPosition.z = transform.position.z;
			} else {
				finalPosition.z = cursorPosition.z;
			}
			
			transform.position = finalPosition;
			
		}
	}
}
