using UnityEngine;


///////////////
//Momo Gameplay
///////////////
//Script : Ajustes
//Ultima version: @51
//Funcion:  Nos permite "jalar" algunas variables del contents Manager

public class Ajustes : MonoBehaviour 
{
	public bool extTrack;
	private bool track;
	private ContetsManager cMan;
	
	
	// Use this for initialization
	void Start () 
	{
		// Without a ContetsManager, cMan stays null and Update logs an error every frame.
		if(GameObject.Find("ContetsManager")!= null)
		{
			cMan= GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
			cMan.ExtendT(extTrack);
		}
		else
		{
			Debug.Log("!!!ERROR No Hay ConteM en Ajustes");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cMan!=null)	
		{
			//en el si esta perdido y track false
			if(cMan.trackLost && track==false)
			{
				cMan.ExtendT(false);
				track=true;
			}
			
			//En el si se encontro y track true
			else if(cMan.trackLost==false && track==true)
			{
				// On recovery, the inspector value extTrack is restored.
				cMan.ExtendT(extTrack);
				track=false;
			}
		}
		else
		{
			Debug.Log("!!!ERROR No Hay ConteM en Ajustes Update");
		}
	}
}
