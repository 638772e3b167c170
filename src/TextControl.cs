/*
 * Sets the text of the TextMesh on target when this object's collider is clicked. With cloudText,
 * it posts the names and values form, plus the device id when addID is set, to url and shows any
 * non-blank reply. Otherwise it shows an entry from TextoLocal. bajando is set while a request
 * runs and blocks a second one.
 */
using UnityEngine;
using System.Collections;

public class TextControl : MonoBehaviour {
	public Transform target;
	public string[] names;
	public string[] values;
	public string url;
	public bool addID;
	public bool cloudText;
	private WWWForm forma;
	private bool bajando;
	public string[] TextoLocal;


	// Use this for initialization
	void Start () {
		if(cloudText){
			forma = new WWWForm();
			if(names.Length != values.Length || names.Length < 0){
				Debug.Log(" ERROR Incosistencia en names y values ");
			}
		
		}

		if(target == null)Debug.Log("Falta definir el target");
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if(transform.collider.Raycast(ray, out hit, 10000)){
				CargaTexto();
			}
		}
	}

	public void SendForm(){
		if(!bajando){
			StartCoroutine(ArmaForma());
		}
	}
	
	/// <summary>
	/// Each send builds a new form, so every request posts the names and values once.
	/// </summary>
	IEnumerator ArmaForma(){
		bajando = true;
		forma = new WWWForm();
		if(addID)
			forma.AddField( "PhoneID", SystemInfo.deviceUniqueIdentifier);
		
		for (int i = 0; i < names.Length; i++){
			// values is indexed by names, so it must be at least as long as names.
			forma.AddField( names[i], values[i]);
		}
		
		WWW w = new WWW(url, forma);	
		yield return w;
		// bajando is cleared before the error check, so a failed request still lets another one
		// start.
		bajando = false;
		if (!string.IsNullOrEmpty(w.error)) {
			print("-----ERROR!!!!!!" + w.error);
		}
		else if (w.text != null && w.text.Trim()!= string.Empty){
			target.GetComponent<TextMesh>().text = w.text;
		}
	}

	/// <summary>
	/// While a cloud request is pending, the else branch runs and local text is shown. An index
	/// past the end of TextoLocal leaves the text unchanged.
	/// </summary>
	public void CargaTexto(int index = 0){
		if(cloudText && !bajando){
			StartCoroutine(ArmaForma());
		}else
			if (index < TextoLocal.Length)
				target.GetComponent<TextMesh>().text = TextoLocal[index];
	}

	/// <summary>
	/// Only TextoLocal[0] is replaced; that is the entry CargaTexto shows with its default index.
	/// </summary>
	public void SetText(string str){
		if(TextoLocal.Length > 0)
			TextoLocal[0] = str;
	}
}
