/*
 * Builds a colored speech bubble with text at startup and turns it toward the camera every frame.
 * Show and hide play animations on the Images child and keep globoAbierto in step. Init runs from
 * Start. It resolves PortaImagenes/Images, Texto and the camera, then colors the parts and
 * stretches the bubble by altura and ancho. Next it places the text at the top piece's depth plus
 * textPosOffset. Last, it collapses Images to zero scale with the text hidden. Opening this bubble
 * closes any open bubble listed in otrosGlobos.
 */
using UnityEngine;

public class GloboControllerV2 : MonoBehaviour {

	public float altura;
	public float ancho;
	public Color globoColor;
	public Color textColor;
	public float fontSize;
	public Vector3 textPosOffset;
	public string cameraName;
	public TextAsset texto;
	public bool globoAbierto;
	/// <summary>
	/// MuestraGlobo walks this array, so it must be assigned, even if empty.
	/// </summary>
	public GloboControllerV2[] otrosGlobos;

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
			// Passing the camera's up axis keeps the bubble upright relative to the camera while
			// its forward axis points at it.
			transform.LookAt(camara,camara.transform.up);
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

		if(transform.Find("PortaImagenes") != null && transform.Find("PortaImagenes").Find("Images") != null)
        {
			imagenes = transform.Find("PortaImagenes").Find("Images").transform;
		}

        if (transform.Find("Texto") != null)
        {
			textTrans = transform.Find("Texto").transform;
		}

        // Falls back to the main camera's name when cameraName matches no object.
        if (GameObject.Find(cameraName) == null)
        {
            cameraName = Camera.main.name;
        }
		
			camara = GameObject.Find (cameraName).transform;
		
		Renderer[] rs = imagenes.GetComponentsInChildren<Renderer>();
		Debug.Log (imagenes);
		
		foreach(Renderer re in rs)
        {
			re.material.color = globoColor;
		}
		
		textTrans.GetComponent<TextMesh>().color = textColor;
		
		
		/*Scale Globo*/
		if(altura > 0)
        {
            imagenes.Find("GloboCentral").transform.localScale = new Vector3(1, 1, altura);
            float pos = imagenes.Find("GloboCentral").transform.localPosition.z;
			imagenes.Find("GloboCentral").transform.localPosition = new Vector3(-0.4F,0F,pos);
            pos = imagenes.Find("GloboInf").transform.localPosition.z;
			// The bottom and top pieces move apart by altura/2.15 each; with altura 2.15 they
			// shift 1 unit down and 1 unit up.
			imagenes.Find("GloboInf").transform.localPosition = new Vector3(-0.4F,0F,pos - altura/2.15F);
			pos = imagenes.Find("GloboSup").transform.localPosition.z;
			imagenes.Find("GloboSup").transform.localPosition = new Vector3(-0.4F,0F,pos + altura/2.15F);
		}
		
		//Cambios Posicion texto
		textTrans.position = new Vector3(
			textTrans.position.x, 
			textTrans.position.y, 
			imagenes.Find ("GloboSup").position.z
		);

		
		//Texto offset público
		textTrans.position = new Vector3(textTrans.position.x + textPosOffset.x, textTrans.position.y + textPosOffset.y,textTrans.position.z + textPosOffset.z);
		
		//Scale Globo
		if(ancho > 0)
        {
			// Width is applied to PortaImagenes, which does not contain Texto, so the text is not
			// stretched.
			imagenes.parent.localScale = new Vector3(ancho,1,1);
		}
		//Cambios de texto
		if(texto!=null)
        {
			textTrans.GetComponent<TextMesh>().text = texto.text;
		}else{
			Debug.Log("No se ha asignado ningun texto");
		}
		// The bubble stays collapsed with its text hidden until MuestraGlobo plays ShowGlobo.
		imagenes.localScale = Vector3.zero;
		textTrans.renderer.enabled = false;
	}
	

	public void MuestraGlobo(){
        imagenes.animation.Play("ShowGlobo");
        SetGloboAbierto(1);

        // Only peers that are open receive OcultaGlobo, so closed ones do not replay HideGlobo.
        for (int i = 0; i < otrosGlobos.Length;i++ ) {
         if(otrosGlobos[i].globoAbierto){
             otrosGlobos[i].OcultaGlobo();
            }
        }

	}
	
	public void OcultaGlobo(){
        imagenes.animation.Play("HideGlobo");
        SetGloboAbierto(0);
	}

    //Para animaciones de Unity
    public void SetGloboAbierto(int i)
    {
        // 1 means open; any other value means closed.
        globoAbierto = (i == 1);
    }
}
