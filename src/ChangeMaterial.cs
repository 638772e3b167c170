using UnityEngine;
///////////////
//Momo Gameplay
///////////////
//Script : ChangeMaterial.cs
//Ultima version: @61
//Funcion:  Este script nos proporciona metodos para cambiar la textura de un target a traves de userinput.
//			La función principal es: ChangeTexture, a ella le puedes mandar un INT que es el index de la textura que quieres
//			poner en el target.

public class ChangeMaterial : MonoBehaviour 
{
	public Texture2D[] texturas;
	public Transform target;
	public bool targetReady;
	public string targetName;
	private int textActu=0;
	public string camaraName="ARCamera";
	// Use this for initialization
	void Start () 
	{
		Init();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Cada que se presione el raton o la pantalla, se ejecuta el cambio de material (No funciona en update como tal)
		if(Input.GetButtonDown("Fire1") && GameObject.Find(camaraName))
		{
			Ray ray = GameObject.Find(camaraName).camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// A tap counts only if it hits this object's own collider.
			if(collider.Raycast(ray, out hit, 10000.0f) && targetReady)
			{
				this.ChangeTexture(-1);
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
		
		//Agrega la textura actual en el inicio del arreglo
		if(target!=null && target.renderer.material.mainTexture!=null)
		{
			// Calling Init again prepends the current texture once more and grows the array.
			texturas =AddTextAtBegining(texturas,target.renderer.material.mainTexture as Texture2D);
		}
	}
	
	//Este metodo nos sirve para simular la función de un [] = [] + siendo [] el arreglo de textAtt y lo que te regrese el método lo reemplazas
	//Hace lo siguiente: Copia el arreglo que le mando en otro con insertando lo que contiene el segundo parametro al inicio del aRReglo nuevo

	private Texture2D[] AddTextAtBegining(Texture2D[] array,Texture2D newValue)
	{
		// Copies into a new array one longer; e.g. [A,B] with X gives [X,A,B]. A null array
		// throws.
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
			Debug.Log("textActu :"+textActu);
			Debug.Log("texturas.Length : "+texturas.Length);
			//DEtect el auto circule
			if(index<0)
			{
				//si estamos en la textura anterior del array regresamos al index 0 que es la original del target en el inicio del script
				if(textActu>=(texturas.Length-1))
				{
					target.renderer.material.mainTexture=texturas[0];
					textActu=0;
				}else // si no pues sumamos un 1 al index para ponernos en el que sigue del total
				{
					// A null slot stops the cycle at the current texture, so later slots are never
					// reached by tapping.
					if(texturas[textActu+1]!=null)
					{
						textActu++;
						target.renderer.material.mainTexture=texturas[textActu];
					}else
					{
						Debug.Log("No se pudo cargar la textura siguiente. La actual es: "+textActu);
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
		
	}
	
}
