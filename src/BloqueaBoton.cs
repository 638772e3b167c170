using UnityEngine;
///////////////
//Momo Gameplay
///////////////
//Script : BloqueaBoton.cs
//Ultima version: @61
//Funcion:  Este script nos proporciona la funcionalidad de deshabilitar la posibilidad de botonear un objeto.

public class BloqueaBoton : MonoBehaviour 
{
	public Transform[] targets;
	//Si este valor se llena este podra ser bloqueado por un tiempo especificado
	public float restaura;
	private float tiempo;
    public bool botonazo;
	public bool targetReady;
	public bool bloquea;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetButtonDown("Fire1") && botonazo )//true si se clickea y esta habilitado el botonazo
    	{
    		if(Camera.main != null) //Verifica que encuentre una camara principal
    		{
	    		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); //El rayo se genera a partir de la interaccion con una pantalla en las coordenadas del mouse
				RaycastHit hit;
				// A tap counts only if it hits this object's own collider and targetReady is true.
				if(collider.Raycast(ray, out hit, 10000.0f) && targetReady) //Raycast de 10000 metros del mouse
				{ //se ejecuta esto si se boneo
					
					if(restaura>0) //Si se debe bloquear despues de un tiempo
					{
						BloqueContiempo();
					}else
					{ //Si la restauración esta desactivada se hace un switch de habilitado <-->bloqueado
						// Without a timer, the bloquea field picks the action but is never changed
						// here, so each tap repeats the same action.
						if(bloquea)
						{
							ActivaDesactivaBoton(0);
						}else
						{
							ActivaDesactivaBoton(1);
						}
					}
						
				}
	    	}else
	    	{
	    		Debug.Log(" !!!ERROR No se encotro Main camara en BloqueBoton");
	    	}
		}
		//Desde aqui se chequea la restauracion por tiempo al final del update
		if (restaura>0 && (Time.time - tiempo)>=restaura )
		{
			ActivaDesactivaBoton(1);
		}
	}
	//Necesita un "int" porque se usa en eventos que solo tiene opciones de tipo int en un send message
	//Este metodo nos sirve para bloquear o desbloquear un boton. 0 es bloqueado 1 es desbloqueado.
	public void ActivaDesactivaBoton(int activo)
	{
		for(int i=0; i<targets.Length;i++)
		{
			// Targets without a collider are skipped, but a null entry in targets throws.
			if(targets[i].GetComponent<Collider>()!=null)
			{
			    targets[i].collider.enabled=(activo==1);
			}
		}
	}
	//Este metodo se usa para bloquear el botón y restaurarlo sólo si se le asigna un restaura mayor a 0
	public void BloqueContiempo()
	{
		ActivaDesactivaBoton(0);
		// The lock time is stamped after disabling, and the timed unlock in Update compares
		// against it.
		tiempo = Time.time;
	}
	//Este metodo recibe un 1 o 0 y de acuerdo a eso establece si un target esta listo o no. 1 si está listo y 0 si no lo está.
	public void SetTargetReady(int valor)
	{
		targetReady= (valor==1);
	}
}
