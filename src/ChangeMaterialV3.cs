using UnityEngine;
///////////////
//Momo Gameplay
///////////////
//Script : ChangeMaterialV3.cs
//Ultima version: 69
//Funcion:  Este script nos proporciona metodos para cambiar la textura de un target a traves de userinput.
//			La función principal es: ChangeTexture, a ella le puedes mandar un INT que es el index de la textura que quieres
//			poner en el target.

public class ChangeMaterialV3 : MonoBehaviour 
{
	/// <summary>
	/// Sets which way a tap cycles through texturas.
	/// </summary>
	public enum Direccion {ADELANTE, ATRAS};
	public Texture2D[] texturas;
	public Transform target;
	public bool targetReady;
	/// <summary>
	/// Public, so a value set in the inspector is the starting index; the texture shown is not
	/// changed to match it.
	/// </summary>
	public int textActu=0;
	public string camaraName;
	public Direccion laDireccion;
	public VariableControl controlTexturaA;
	/// Añadido a MOMO V1.5 para definir con que variable se manejara el control de esta textura atras adelante, si se escribe el nombre de la CONTROL VARIABLE saldra al llamar cambiatextura
	public bool botonazo=true;
	// Use this for initialization
	
	void Start () 
	{
		Init();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Cada que se presione el raton o la pantalla, se ejecuta el cambio de material (No funciona en update como tal)
		if(Input.GetButtonDown("Fire1") && botonazo)
		{
			if(GameObject.Find(camaraName)!=null)
			{
				Ray ray = GameObject.Find(camaraName).camera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(collider.Raycast(ray, out hit, 10000.0f) && targetReady)
				{
					this.ChangeTexture(-1);
				}
			}else
			{
				Debug.Log(" !!!ERROR No se encotro la camara : "+camaraName);
			}
		}
			
	}
	//Este metodo sirve para iniciar el script. Lo debemos llamar despues de haber establecido los espacios de unidad (Unidades en pantalla AR)
	public void Init()
	{
		// An empty or wrong camaraName falls back to the main camera's name, so later lookups by
		// name use that object.
		if(GameObject.Find(camaraName)==null)
		{
			if(Camera.main!=null)
			{
				camaraName=Camera.main.name;
			}
		}else{
			Debug.Log("Aqui");}
		//Inicializa el target que usareamos;
		
		if(target!=null)
		{
			targetReady=true;
		}else
		{
			targetReady=false;
			Debug.Log("No se encuentra '"+target+"' en ChangeMaterial/Init  ");
		}
		
	}
	
	//Este metodo nos sirve para simular la función de un [] = [] + siendo [] el arreglo de textAtt y lo que te regrese el método lo reemplazas
	//Hace lo siguiente: Copia el arreglo que le mando en otro con insertando lo que contiene el segundo parametro al inicio del aRReglo nuevo

	private Texture2D[] AddTextAtBegining(Texture2D[] array,Texture2D newValue)
	{
		int newSize= array.Length+1;
		Texture2D[] newArray= new Texture2D[newSize];
		newArray[0]=newValue;
		for(int i =1; i<newSize; i++)
		{
			newArray[i]=array[i-1];
		}
		return newArray;
	}
	//Cambia la textura del target. Si el index es menor de 0 el auto circula sobre las texturas 
	//MUy practico para botones que funcionen en modo "cambiar textura sucesivamente"
	
	public void ChangeTexture(int index)
	{
		try
		{
			
			//DEtect el auto circule
			if(index<0)
			{
				if(laDireccion == Direccion.ADELANTE)
				{
					//si estamos en la textura anterior del array regresamos al index 0 que es la original del target en el inicio del script
					if(textActu>=(texturas.Length-1))
					{
						target.renderer.material.mainTexture=texturas[0];
						textActu=0;
					}else // si no pues sumamos un 1 al index para ponernos en el que sigue del total
					{
						// A null next slot blocks forward cycling at the current texture.
						if(texturas[textActu+1]!=null)
						{
							textActu++;
							target.renderer.material.mainTexture=texturas[textActu];
						}else
						{
							Debug.Log("No se pudo cargar la textura siguiente. La actual es: "+textActu);
						}
					}
				}
				else if (laDireccion == Direccion.ATRAS)
				{
					//si estamos en la primera textura del array pasamos a la ultima
					if(textActu==0)
					{
						target.renderer.material.mainTexture=texturas[texturas.Length-1];
						textActu=(texturas.Length-1);
					}else // si no pues restamos un 1 al index para ponernos en la anterior
					{
						// A null previous slot blocks backward cycling at the current texture.
						if(texturas[textActu-1]!=null)
						{
							textActu--;
							target.renderer.material.mainTexture=texturas[textActu];
						}else
						{
							Debug.Log("No se pudo cargar la textura siguiente. La actual es: "+textActu);
						}
					}
				}
			}else //Si se genera un cambio en un index especifico
			{
				if(index<texturas.Length)
				{
					if(texturas[index]!=null)
					{
						target.renderer.material.mainTexture=texturas[index];
						textActu=index;
					}else
					{
						Debug.Log("No se pudo cargar la textura con indice: "+index);
					}
				}else
				{
					Debug.Log("No se pudo cargar la textura con indice: "+index);
				}
			}
		}catch
		{
			Debug.Log("!!!ERROR en ChangeTexture: TexturaActual : "+ textActu +" , Length "+texturas.Length+" , index : "+index );
		}
		// Runs after every call, including failed or logged ones, so controlTexturaA always gets
		// the current index.
		if(controlTexturaA!=null)
		{
			controlTexturaA.CambiaTextura(textActu);
			/// Añadido a MOMO V1.5 para definir con que variable se manejara el control de esta textura atras adelante
		}
	}
	
}
