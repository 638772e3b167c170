using UnityEngine;

public class GloboController : MonoBehaviour {

	public float altura;
	public float ancho;
	public Color globoColor;
	public Color textColor;
	public float fontSize;
	public Vector3 textPosOffset;
	public string CameraName;
	public TextAsset texto;
	public bool globoAbierto;

    private Transform imagenes;
	private Transform textTrans;
	private Transform camara;

	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		if(camara != null){
			// Pitch and roll are negated and yaw is turned by 180 degrees so that the bubble faces
			// the camera.
			transform.localRotation = Quaternion.Euler(360-camara.localRotation.eulerAngles.x,180+camara.localRotation.eulerAngles.y,360-camara.localRotation.eulerAngles.z);
		}else{
			Debug.Log("No hay camara");
		}
		
	}

	/*
	 * Inicializacion
	*/
	private void Init()
	{
		globoAbierto = false;

		if(transform.Find("Images") != null)
        {
			imagenes = transform.Find("Images").transform;
		}

		// From here on, Init expects Images, Images/Texto, GloboCentral, GloboInf and GloboSup to
		// exist.
		if(imagenes.Find("Texto") != null)
        {
			textTrans = imagenes.Find("Texto").transform;
		}

		if(GameObject.Find(CameraName) != null)
        {
			camara = GameObject.Find(CameraName).transform;
        }
		
		Renderer[] rs = imagenes.GetComponentsInChildren<Renderer>();
		Debug.Log (imagenes);
		
		foreach(Renderer re in rs)
        {
			re.material.color = globoColor;
		}
		
		Debug.Log (textTrans.renderer);
		
		textTrans.GetComponent<TextMesh>().color = textColor;
		
		
		/*Scale Globo*/
		if(altura > 0)
        {
            imagenes.Find("GloboCentral").transform.localScale = new Vector3(1, 1, altura);
			float pos = imagenes.Find("GloboInf").transform.localPosition.z;
			// Each end cap moves out by altura/2.15 to stay on the stretched middle, so altura
			// 2.15 moves each cap by 1.
			imagenes.Find("GloboInf").transform.localPosition = new Vector3(-0.4F,0F,pos - altura/2.15F);
			pos = imagenes.Find("GloboSup").transform.localPosition.z;
			imagenes.Find("GloboSup").transform.localPosition = new Vector3(-0.4F,0F,pos + altura/2.15F);
		}
		
		//Cambios Posicion texto
		textTrans.localPosition = new Vector3(
			textTrans.localPosition.x, 
			textTrans.localPosition.y, 
			imagenes.Find ("GloboSup").localPosition.z
		);
		
		//Texto offset público
		textTrans.localPosition = new Vector3(textTrans.localPosition.x + textPosOffset.x, textTrans.localPosition.y + textPosOffset.y,textTrans.localPosition.z + textPosOffset.z);
		
		//Sacar globo de padre
		textTrans.transform.parent = imagenes.parent;
		
		/*Scale Globo*/
		if(ancho > 0)
        {
			// The text was moved out of Images first so that this width scale does not stretch it.
			// Images itself starts at zero scale below, so the width goes on each of its parts.
			foreach(Transform parte in imagenes)
			{
				parte.localScale = Vector3.Scale(parte.localScale, new Vector3(ancho,1,1));
				parte.localPosition = Vector3.Scale(parte.localPosition, new Vector3(ancho,1,1));
			}
		}
		//Cambios de texto
		if(texto!=null)
        {
			textTrans.GetComponent<TextMesh>().text = texto.text;
		}else{
			Debug.Log("No se ha asignado ningun texto");
		}
		// The bubble starts hidden, at zero scale and with no text rendering, until ShowGlobo
		// plays.
		imagenes.localScale = Vector3.zero;
		textTrans.renderer.enabled = false;
	}

	public void MuestraGlobo(){
        imagenes.animation.Play("ShowGlobo");
	}
	
	public void OcultaGlobo(){
        imagenes.animation.Play("HideGlobo");
	}
}
