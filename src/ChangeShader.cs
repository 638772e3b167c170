using UnityEngine;
///////////////
//Momo Gameplay
///////////////
//Script : ChangeShader.cs
//Ultima version: @62
//Funcion:  Este script nos proporciona metodos para cambiar el material de un target a traves de userinput.
//			La función principal es: ChangeMaterial, a ella le puedes mandar un INT que es el index del material que quieres
//			poner en el target.

public class ChangeShader : MonoBehaviour 
{
	public Material[] materiales;
	public Transform target;
	public bool targetReady;
	public string targetName;
	private int matActu=0;
	public string camaraName="ARCamera";
	// Use this for initialization
	void Start () 
	{
		Init();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Cada que se presione el raton o la pantalla, se ejecuta el cambio de shader (No funciona en update como tal)
		if(Input.GetButtonDown("Fire1") && GameObject.Find(camaraName))
		{
			Ray ray = GameObject.Find(camaraName).camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// A tap counts only if it hits this object's own collider.
			if(collider.Raycast(ray, out hit, 10000.0f) && targetReady)
			{
				this.ChangeMaterial(-1);
			}
		}
			
	}
	//Este metodo sirve para iniciar el script. Lo debemos llamar despues de haber establecido los espacios de unidad (Unidades en pantalla AR)
	public void Init()
	{
		//Inicializa el target que usareamos;
		
		if(GameObject.Find(targetName)!=null)
		{
			// The target is looked up by name once; if it is renamed or created later, Init must
			// be called again.
			target=GameObject.Find(targetName).transform;
			targetReady=true;
		}else
		{
			targetReady=false;
			Debug.Log("No se encuentra '"+targetName+"' en ChangeMaterial/Init  ");
		}
		
		//Agrega el material actu al en el inicio del arreglo
		if(target!=null && target.renderer.material!=null)
		{
			// Calling Init again prepends the material once more and grows the array.
			materiales =AddShaderAtBegining(materiales,target.renderer.material);
		}
	}
	
	//Este metodo nos sirve para simular la función de un [] = [] + siendo [] el arreglo de textAtt y lo que te regrese el método lo reemplazas
	//Hace lo siguiente: Copia el arreglo que le mando en otro con insertando lo que contiene el segundo parametro al inicio del aRReglo nuevo

	private Material[] AddShaderAtBegining(Material[] array,Material newValue)
	{
		// Copies into a new array one longer; e.g. [A,B] with X gives [X,A,B]. A null array
		// throws.
		int newSize= array.Length+1;
		Material[] newArray= new Material[newSize];
		newArray[0]=newValue;
		for(int i =1; i<newSize; i++)
		{
			newArray[i]=array[i-1];
		}
		return newArray;
	}
	//Cambia el material del target. Si el index es menor de 0 el auto circula sobre los materiales 
	//MUy practico para botones que funcionen en modo "cambiar material sucesivamente"
	
	public void ChangeMaterial(int index)
	{
		try
		{
			Debug.Log("matActu :"+matActu);
			Debug.Log("texturas.Length : "+materiales.Length);
			//DEtect el auto circule
			if(index<0)
			{
				//si estamos en el ultimo material del array regresamos al index 0 que es el original del target en el inicio del script
				if(matActu>=(materiales.Length-1))
				{
					target.renderer.material=materiales[0];
					matActu=0;
				}else // si no pues sumamos un 1 al index para ponernos en el que sigue del total
				{
					// A null slot stops the cycle at the current material, so later slots are
					// never reached by tapping.
					if(materiales[matActu+1]!=null)
					{
						matActu++;
						target.renderer.material=materiales[matActu];
					}else
					{
						Debug.Log("No se pudo cargar la textura siguiente. La actual es: "+matActu);
					}
				}
			}else //Si se genera un cambio en un index especifico
			{
				if(index<materiales.Length)
				{
					if(materiales[index]!=null)
					{
						// Assigning renderer.material replaces the whole material on the first
						// slot only.
						target.renderer.material=materiales[index];
						matActu=index;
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
			Debug.Log("!!!ERROR en ChangeTexture: TexturaActual : "+ matActu +" , Length "+materiales.Length+" , index : "+index );
		}
		
	}
	
}
