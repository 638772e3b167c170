using UnityEngine;
using System.Collections;
using System;
using System.IO;

/// <summary>
/// Orbits this camera around target and zooms, after loading the stored model named by the
/// "Aumendato" preference.
/// </summary>
[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class OrbitMouseC : MonoBehaviour {

	public Transform target;
	public float distance;
	public float xSpeed;
	public float ySpeed;
	public float yMinLimit;
	public float yMaxLimit;
	public float distanceMin;		//Zoom Min
	public float distanceMax;		//Zoom Max
	
	private float x;
	private float y;

	public WWW www;	//Para cargar el assetbundle de item aumentado  

	public Camera selectedCamera;	//Camara que despliega el aumentado. Tiene que ser calculado en el caso de si aumenta o no.
	public ControlDBV2 dbCtrl;		//Control de base de datos

	public Transform baseModelos;
	
	private AumParam objParam = new AumParam();
	
	void Start () 
	{
		Debug.Log("------------------ Inicio Model View ---------------");

		// A null result or one without a stored scale means no stored parameters (SelectParametros
		// gives empty fields when no row matches), so identity values are used. Version 0 counts
		// as 2 so the scene scaling in DespliegaAumentado applies.
		objParam = dbCtrl.SelectParametros (PlayerPrefs.GetString ("Aumendato"));
		
		if (objParam == null || objParam.sca == null) 
		{
			objParam 			= new AumParam();
			objParam.rot 		= "0;0;0";
			objParam.pos 		= "0;0;0";
			objParam.sca 		= "1;1;1";
			objParam.appVersion = 2;
			Debug.Log("objParam es nulo");
		} 
		else if (objParam.appVersion == 0) 
		{
			objParam.appVersion = 2;
		}
		
		Debug.Log("Aumentado: " + PlayerPrefs.GetString("Aumendato"));
		Debug.Log("Parametros");
		Debug.Log("rot " 		+ objParam.rot);
		Debug.Log("sca" 		+ objParam.sca);
		Debug.Log("pos" 		+ objParam.pos);
		Debug.Log("AppVersion" 	+ objParam.appVersion);
		
		// Must run after objParam is settled, because DespliegaAumentado and LoadAsset read it.
		DespliegaAumentado (PlayerPrefs.GetString ("Aumendato"));
	
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	
		// Make the rigid body not change rotation
		if (rigidbody)
		rigidbody.freezeRotation = true;
	}
	
	void LateUpdate () 
	{	
		if (target) 
		{
			PinchZoom();
			
			// Drag orbits only with exactly one touch, so a pinch never also rotates.
			if(Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved) 
				{

					x += Input.GetTouch(0).deltaPosition.x * xSpeed * 0.02f;
					y -= Input.GetTouch(0).deltaPosition.y * ySpeed * 0.02f;

				}
			}

			// Wraps once by 360 and then clamps, e.g. -370 becomes -10 before the clamp.
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			// One scroll unit moves the camera 5 units, kept within distanceMin to distanceMax.
			distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel")*5, distanceMin, distanceMax);
			
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			// Places the camera distance units behind the target along its rotated forward axis.
			Vector3 position = rotation * negDistance + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
	}
	
	public static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360)
		angle += 360;
		if (angle > 360)
		angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	
	private void PinchZoom()
	{
		//Variables
		Touch touch1;
		Touch touch2;
		float touch1DeltaMagnitude = 0;
		float touch2DeltaMagnitude = 0;
		float zoomDistance = 0;
		Vector2 currentTouchDeltatmp = new Vector2(0,0);
		Vector2 previousTouchDeltatmp = new Vector2(0,0);
		float changeMinLimit = 5;		//Minimum change allowed. Need this to make it smoother.
		float speedMin = changeMinLimit;
		int rateOfZoom = 4;
		
		//If there are two touches on the device

		if (Input.touchCount == 2)
		{

			//Store both touches  
			touch1 = Input.GetTouch(0);
			touch2 = Input.GetTouch(1);
			
			if(touch1.phase == TouchPhase.Moved)
			{
				if(touch2.phase == TouchPhase.Moved)
				{
					
					//Find the position in the previous frame of each touch.
					currentTouchDeltatmp	= Input.GetTouch(0).position 							- Input.GetTouch(1).position;
					// Finger positions one frame earlier, found by subtracting each delta.
					previousTouchDeltatmp	= Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition 	- (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					
					//Find the zoom distance between two touches
					zoomDistance 			= currentTouchDeltatmp.magnitude - previousTouchDeltatmp.magnitude; 
					
					
					//Find the magnitude of the vector (the distance) between the touches in each frame.
					touch1DeltaMagnitude = Input.GetTouch(0).deltaPosition.magnitude/Input.GetTouch(0).deltaTime;
					touch2DeltaMagnitude = Input.GetTouch(1).deltaPosition.magnitude/Input.GetTouch(1).deltaTime;

					// The fingers must close by at least 4 pixels (-10 + 5 <= 1) to widen the view
					// by 4. Any smaller change, even none, narrows it by 4. The result
					// is always kept within 12 to 100 degrees.
					if(zoomDistance+changeMinLimit<=1 && touch1DeltaMagnitude > speedMin && touch2DeltaMagnitude > speedMin)
					{
						selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView + (1 * rateOfZoom), 12, 100);
					}
					
					if(zoomDistance+changeMinLimit>1 && touch1DeltaMagnitude > speedMin && touch2DeltaMagnitude > speedMin )
					{
						selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView - (1 * rateOfZoom), 12, 100);
					}
				}
			}	
		}
	}
	
	public void DespliegaAumentado(string nombreAu)
	{
		if (File.Exists (Application.persistentDataPath + "/" + nombreAu)) 
		{
			Debug.Log("---Existe Archivo en DespliegaAumentado");
			
			print ("limpia cache: " + Caching.CleanCache());
			
			// Version 2 and 3 models need this base scale and these camera limits. The starting
			// distance of 2000 lies within 200 to 5000.
			if(objParam.appVersion == 2 || objParam.appVersion == 3)
			{
				baseModelos.transform.localScale		= new Vector3(5.5f, 	5.5f, 		5.5f);
				baseModelos.transform.localPosition 	= new Vector3(0f, 		-10, 		0);
				
				distance								= 2000;
				distanceMax								= 5000;
				distanceMin 							= 200;
				transform.camera.nearClipPlane			= 10;
				transform.camera.farClipPlane			= 7000;
			}
			
			StartCoroutine(LoadAsset(nombreAu));
		}
		else {
			Debug.Log("!!!!ERROR-----No existe archivo en DespliegaAumentado. La ruta es :" + 
				Application.persistentDataPath + "/" + nombreAu);
		}
	}


	public IEnumerator LoadAsset(string nombreAu)
	{
		
		using ( www	= WWW.LoadFromCacheOrDownload("file://" + Application.persistentDataPath + "/" + nombreAu, 1))
		{
			yield return www;
			print ("Is Done: " + www.isDone);
			
			if (File.Exists (Application.persistentDataPath + "/" + nombreAu)) {
				Debug.Log("Existe Asset en LoadAsset : " + Application.persistentDataPath + "/" + nombreAu);
			} else {
				Debug.Log("No existe archivo en LoadAsset");
			}
		

			AssetBundle assetBundle = www.assetBundle;
			GameObject go 			= assetBundle.mainAsset as GameObject;
			GameObject paquete 		= Instantiate(go) as GameObject;
			paquete.gameObject.name = nombreAu;
			
			paquete.transform.localPosition = GetVector (objParam.pos);
			
			paquete.transform.localRotation = Quaternion.Euler(GetVector (objParam.rot));
			
			Vector3 tmpVector	= GetVector (objParam.sca) ;
			// A stored "1;1;1" gives a scale of 10 on each axis.
			paquete.transform.localScale	= tmpVector * 10;
			
			// false keeps the instantiated model alive while freeing the bundle.
			assetBundle.Unload (false);
			www.Dispose ();
			www = null;

		}
	}
	
	/// <summary>
	/// Expects "x;y;z". Null input or any other count returns zero. float.Parse throws on text that
	/// is not a number.
	/// </summary>
	private Vector3 GetVector(string strVector )
	{
		Vector3 output;
		// Two elements, so null input fails the length check.
		string[] vectorArr = new string[]{String.Empty,String.Empty};
		if (strVector != null) {
			vectorArr = strVector.Split (';');
		}
		if (vectorArr.Length != 3) {
			Debug.Log("-- El vector no tiene 3 elementos");
			return Vector3.zero;
		}
		
		output.x = float.Parse(vectorArr[0], System.Globalization.CultureInfo.InvariantCulture);
		output.y = float.Parse(vectorArr[1], System.Globalization.CultureInfo.InvariantCulture);
		output.z = float.Parse(vectorArr[2], System.Globalization.CultureInfo.InvariantCulture);
		
		return output;
	}

}
