/*
 * Rotates a camera from device tilt. When a gyroscope is present, it also shows a scrollbar that
 * sets the yaw of the camera's parent. Start inserts two new objects between the camera and its
 * old parent. This keeps the per-frame tilt, the fixed base angles and the scrollbar yaw on
 * separate transforms.
 */
using UnityEngine;

public class Camera360Control : MonoBehaviour {
	
	// Use this for initialization
	bool gyroBool;
	Gyroscope gyro;
	Quaternion rotFix;
	float scroll=180;
	public void Start () {
		Input.gyro.enabled = true;
		Debug.Log(Input.gyro.enabled);

		Transform origParent = transform.parent;
		
		GameObject gyroParent = new GameObject("GyroCamParent");
		gyroParent.transform.position = transform.position; //im not sure if this line is necessary
		// The camera keeps its local tilt, the new parent carries the base angles and the yaw, and
		// the grandparent reconnects to the original parent.
		transform.parent = gyroParent.transform;
		
		GameObject gyroGrandParent = new GameObject("GyroCamGrandParent");
		gyroGrandParent.transform.position = transform.position; //im not sure if this line is necessary
		gyroParent.transform.parent = gyroGrandParent.transform;
		gyroGrandParent.transform.parent = origParent;
		
		gyroBool = SystemInfo.supportsGyroscope;
		
		if (gyroBool)
		{
			gyro = Input.gyro;
			gyro.enabled = true;

			Debug.Log("gyro.enabled: " + gyro.enabled);
			// Every orientation case, including the fallback, sets the same (90, 180, 0) angles.
			if (Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				gyroParent.transform.eulerAngles = new Vector3(90, 180 , 0);

			}
			else if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				gyroParent.transform.eulerAngles = new Vector3(90, 180, 0);	
			}
			else if(Screen.orientation == ScreenOrientation.Portrait)
			{
				gyroParent.transform.eulerAngles = new Vector3(90, 180, 0);	
			}
			else if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				gyroParent.transform.eulerAngles = new Vector3(90, 180, 0);	
			}else
			gyroParent.transform.eulerAngles = new Vector3(90, 180, 0);
			
			if (Screen.orientation == ScreenOrientation.LandscapeLeft)
			{
				rotFix = new Quaternion(0,0,1,0);
			}
			else if(Screen.orientation == ScreenOrientation.LandscapeRight)
			{
				rotFix = new Quaternion(0,0,1,0);
				
			}
			else if(Screen.orientation == ScreenOrientation.Portrait)
			{
				rotFix = new Quaternion(0,0,1,0);
				
			}
			else if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				rotFix = new Quaternion(0,0,1,0);
				
			}else
				rotFix = new Quaternion(0,0,1,0);
		}
		
		
	}
	
	// Update is called once per frame
	public void Update () {
	
		float speed = 10f;
		Vector3 dir = Vector3.zero;
		
		// Forward and back tilt turns the camera about x, and sideways tilt turns it about z.
		// Vectors longer than 1 are normalized, so at 60 fps and full tilt each step is at most
		// 10/60, about 0.17 degrees.
		dir.x = -Input.acceleration.y; // for up/down axis using the accelerometer
		dir.z = Input.acceleration.x;
		if(dir.sqrMagnitude > 1)
			dir.Normalize();
		
		dir *= Time.deltaTime;
		transform.Rotate(dir * speed);
	}
	
	public void OnGUI()
	{
		if (gyroBool && gameObject.camera.enabled)
		{
		// The scrollbar runs from 0 to 360 degrees, starts at 180, and sits at the right edge over
		// half the screen height.
		scroll = GUI.VerticalScrollbar(new Rect(Screen.width-80, 25, 30, Screen.height/2), scroll, 1.0F, 0.0F, 360.0F);
			//PRINTAR LA ORIENTACION
		Rect textRect = new Rect(0,0,200, 200);
		Quaternion orientacion = gyro.attitude;
		// This shows the raw y component of the attitude quaternion, not an angle.
		GUI.TextField(textRect, orientacion.y.ToString());	
		}
		
		// GUI.changed is set by scrollbar input, so only then is the parent's y angle replaced by
		// scroll.
		if (GUI.changed)
		{
			transform.parent.eulerAngles = new Vector3(transform.parent.eulerAngles.x, scroll, transform.parent.eulerAngles.z);	
		}
	}
}
