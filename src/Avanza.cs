/*
 * Animates the target's scale, local rotation or world position toward endPos; transformacion
 * picks which one. Start stores the starting value in iniPos. A click on this object's collider
 * (when botonazo is set) or a call to IniciaAvance starts the run, and Update then steps
 * AvanzaStart each frame while ready is true. Once every axis is within tolerancia, the value
 * snaps to endPos and TerminoAvance repeats, reverses or stops the motion according to tipoAvance.
 */
using UnityEngine;
///////////////
//Momo Gameplay
///////////////
//Script : Avanza.cs
//Ultima version: @61
//Funcion:  Este scrpt nos proporciona metodos para hacer animaciones de variables de transform sobre un objetivo.

public class Avanza : MonoBehaviour 
{
	public float tolerancia=0.2f;
	public Transform target;
	public Vector3 endPos;
	public float speed;
	public transformaciones transformacion;
	public tiposAvance tipoAvance;
	public enum transformaciones {ROTACION,POSICION,ESCALA};
	public enum tiposAvance {ONCE,LOOP,BOUNCE} ;
	public bool botonazo;
	public bool loackAt;
	private bool ready=true;
	private Vector3 iniPos;
	/// <summary>
	/// Time.time when the current run began; the lerp factor grows with the time elapsed since
	/// then.
	/// </summary>
	private float slerpTime;
	private bool avanzando;
	// Use this for initialization
	void Start () 
	{
		switch (transformacion)
		{
		case (transformaciones.ESCALA) :
					iniPos=target.transform.localScale;
					break;
		case (transformaciones.ROTACION):
					iniPos=target.transform.localRotation.eulerAngles;
					break;
		case (transformaciones.POSICION) :
					iniPos=target.transform.position;
					break;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(avanzando && ready)
		{
			AvanzaStart();
		}
		
		if(Input.GetButtonDown("Fire1")&& botonazo)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(collider.Raycast(ray, out hit, 10000.0f))
			{
			  IniciaAvance();
			}
		}
	}
	
	/// <summary>
	/// Takes an int, where 1 means ready and any other value pauses the motion; avanzando is kept,
	/// so motion resumes where it stopped.
	/// </summary>
	public void SetReady(int re)
	{
		ready=(re==1);
	}
	
	private void AvanzaStart()
	{
		switch (transformacion)
		{
		case (transformaciones.ESCALA) :
			// The factor rises with elapsed time, so each frame closes a larger share of the
			// remaining gap: with speed 2 and a 0.02 s frame, one second in gives 1*0.02*2 = 0.04,
			// or 4% of the way; Lerp caps the factor at 1.
			target.transform.localScale = Vector3.Lerp(target.transform.localScale,endPos, (Time.time-slerpTime) *Time.deltaTime * speed );
			if(Mathf.Abs(target.transform.localScale.x-endPos.x)<tolerancia)
			{
				if(Mathf.Abs(target.transform.localScale.y-endPos.y)<tolerancia)
				{
					if(Mathf.Abs(target.transform.localScale.z-endPos.z)<tolerancia)
					{
						Debug.Log("Termino Avance");
						target.transform.localScale = endPos;
						TerminoAvance();
					}
				}
			}
			break;
		case (transformaciones.ROTACION):
			target.transform.localRotation = Quaternion.Euler(Vector3.Lerp(target.transform.localRotation.eulerAngles,endPos, (Time.time-slerpTime) *Time.deltaTime * speed ));
			if(Mathf.Abs(target.transform.localRotation.eulerAngles.x-endPos.x)<tolerancia)
			{
				if(Mathf.Abs(target.transform.localRotation.eulerAngles.y-endPos.y)<tolerancia)
				{
					if(Mathf.Abs(target.transform.localRotation.eulerAngles.z-endPos.z)<tolerancia)
					{
						Debug.Log("Termino Avance");
						target.transform.localRotation =  Quaternion.Euler(endPos);
						TerminoAvance();
					}
				}
			}
			break;
		case (transformaciones.POSICION) :
			target.transform.position = Vector3.Lerp(target.transform.position,endPos, (Time.time-slerpTime) *Time.deltaTime * speed );
			if(Mathf.Abs(target.transform.position.x-endPos.x)<tolerancia)
			{
				if(Mathf.Abs(target.transform.position.y-endPos.y)<tolerancia)
				{
					if(Mathf.Abs(target.transform.position.z-endPos.z)<tolerancia)
					{
						target.transform.position = endPos;
						TerminoAvance();
					}
				}
			}
			break;
		}
	}
	
	public void IniciaAvance()
	{
	    if(loackAt)
		{
			target.LookAt(endPos);
		}
		Debug.Log("IniciaAvance");
		avanzando=true;
		slerpTime=Time.time;
	}
	
	private void TerminoAvance()
	{
		Debug.Log("Termino Avance");
		switch (tipoAvance)
		{
		// LOOP jumps back to iniPos and restarts the timer, so the same motion plays again from
		// the start.
		case (tiposAvance.LOOP):
			switch (transformacion)
			{
			case (transformaciones.ESCALA) :
				target.transform.localScale = iniPos;
				break;
			case (transformaciones.POSICION) :
				target.transform.position = iniPos;
				break;
			case (transformaciones.ROTACION):
				target.transform.localRotation =  Quaternion.Euler(iniPos);
				break;
			}
			slerpTime = Time.time;
			break;
		
		// BOUNCE swaps the two ends, so the next run heads back to where this one began.
		case (tiposAvance.BOUNCE) :
			Vector3 temPos= iniPos;
			iniPos = endPos;
			endPos = temPos;
			slerpTime=Time.time;
			break;
		
		case (tiposAvance.ONCE) :
			avanzando = false;
			break;
		}
	}
}
