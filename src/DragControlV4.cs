/*
 * Lets the user drag this object with the mouse, moving it across a plane parallel to the screen
 * at the target's depth. Each axis can be frozen on its own. When isSticker is set, every free
 * axis is also clamped to a symmetric range that Start sizes from the screen's aspect ratio.
 * Update begins a drag when a Fire1 press hits this collider and then moves the object every frame
 * until Fire1 is released anywhere.
 */
using UnityEngine;

public class DragControlV4 : MonoBehaviour
{
	public Transform target;
	private bool dragStart = false;
	private Vector3 screenPoint;
	private Vector3 offset;
	public bool lock_X = false; 
	public bool lock_Y = false; 
	public bool lock_Z = false;
	private Vector3 origPos;
	
	public bool isSticker;
	
	/// <summary>
	/// Base half-extents of the allowed movement, set in the inspector; Start derives limitesMovObj
	/// from them.
	/// </summary>
	public LimitMov limites;
	private Vector3 limitesMovObj;
	
	[System.Serializable]
	public class LimitMov
	{
		public Vector3 coordenadas;	
	}
	
	// Use this for initialization
	void Start ()
	{
		if (target == null) {
			Debug.Log ("No se ha definido un target se usara el mismo transform");	
			target = transform;
		}
		
		float dispH = Screen.width;
		float dispV = Screen.height;
		// Ratio of height to width. For example, 1080x1920 gives 1.78, above 1.76, so the base
		// limits are kept; 640x960 gives 1.5, so x grows by 4; 768x1024 gives 1.33, below 1.34, so
		// x grows by 7.5. Only x is widened, and y and z are copied as they are.
		float relation = dispV/dispH;
		
		
		if(relation>1.51)
		{
			limitesMovObj = new Vector3(limites.coordenadas.x+0.5f,limites.coordenadas.y,limites.coordenadas.z);
			if(relation>1.65)
			{	
				limitesMovObj = new Vector3(limites.coordenadas.x+0.5f,limites.coordenadas.y,limites.coordenadas.z);
				if(relation>1.76)
				{
					limitesMovObj = new Vector3(limites.coordenadas.x,limites.coordenadas.y,limites.coordenadas.z); 
				}
			}
		}
		else
		{
			limitesMovObj = new Vector3(limites.coordenadas.x+4,limites.coordenadas.y,limites.coordenadas.z); 
			if(relation<1.34)
			{
				limitesMovObj = new Vector3(limites.coordenadas.x+7.5f,limites.coordenadas.y,limites.coordenadas.z); 
			}					
		}	
		
		
	}
	
	
	
	void Update ()
	{		
		// Cuando se pulsa el mouse y se ha asignado un target	
		if (Input.GetButtonDown ("Fire1")) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f)) {
				Debug.Log ("dragStart true");
				dragStart = true; 
				// The screen z of the target keeps its camera depth, so later mouse positions are
				// turned back into world points at that same depth.
				screenPoint = Camera.main.WorldToScreenPoint (target.gameObject.transform.position);  // -Posicion del target en Screen
				// Keeps the gap between the grab point and the target's position, so the object
				// does not jump to put its centre under the cursor.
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
			
			if(!isSticker)
			{
				if (lock_X) {
					// A locked axis keeps the value it had on the previous frame.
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
			else{
				if (lock_X) {
					finalPosition.x = transform.position.x;
				} else {
					// Clamps to the range from -limit to +limit. With a limit of 3 and a cursor x
					// of 5, x becomes 3.
					finalPosition.x = Mathf.Clamp(cursorPosition.x,limitesMovObj.x * -1,limitesMovObj.x);
				}
				if (lock_Y) {
					finalPosition.y = transform.position.y;
				} else {
					finalPosition.y = Mathf.Clamp(cursorPosition.y,limitesMovObj.y * -1,limitesMovObj.y);
				}
				if (lock_Z) {
					finalPosition.z = transform.position.z;
				} else {
					finalPosition.z = Mathf.Clamp (cursorPosition.z,limitesMovObj.z * -1,limitesMovObj.z) ;
				}
				
				transform.position = finalPosition;	
			}
		}
	}
}
