/*
 * Loads a locally stored asset bundle named by the "Aumendato" player preference and places its
 * main object using transform values from the database. Start fetches the parameter record into
 * objParam, replacing a missing one with zero position and rotation and unit scale.
 * DespliegaAumentado then starts the LoadAsset coroutine only if the file exists. LoadAsset
 * instantiates the bundle's main asset, switches its Open360view children, and applies the
 * position, rotation and ten-times scale that GetVector parses from objParam, so objParam must be
 * set before the coroutine reaches those lines.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class EsceneManager : MonoBehaviour {

	public ControlDBV2 dbCtrl;
	/// <summary>
	/// x receives the starting rotation about the Y axis and y the rotation about the X axis, both
	/// copied from this transform at the end of Start.
	/// </summary>
	float x,y;
	public WWW www;
	private AumParam objParam = new AumParam();

	// Use this for initialization

	void Start () {

		Debug.Log("------------------ Inicio 360 View ---------------");
		// A record that is null, or that has no scale string, is replaced below by defaults.
		objParam = dbCtrl.SelectParametros(PlayerPrefs.GetString("Aumendato"));

		if( objParam == null || objParam.sca == null){
			objParam = new AumParam();

			objParam.rot = "0;0;0";
			objParam.pos = "0;0;0";
			objParam.sca = "1;1;1";
			objParam.appVersion = 2;

			Debug.Log("objParam es nulo");
		}else if(objParam.appVersion == 0){
			// A stored version of 0 becomes 2, the same value the defaults use.
			objParam.appVersion = 2;
		}

		Debug.Log("Aumentado: " + PlayerPrefs.GetString("Aumendato"));
		Debug.Log("Parametros");
		Debug.Log("rot " + objParam.rot);
		Debug.Log("sca" + objParam.sca);
		Debug.Log("pos" + objParam.pos);
		Debug.Log("AppVersion" + objParam.appVersion);

		DespliegaAumentado( PlayerPrefs.GetString("Aumendato"));

		Vector3 tmpVector = this.transform.eulerAngles;

		x = tmpVector.y;
		y = tmpVector.x;

	}

	// Update is called once per frame
	void Update () {

	}

	public void DespliegaAumentado(string nombreAu){

		// The bundle is read from the local file rather than downloaded, so the coroutine starts
		// only when the file is present; otherwise only an error is logged.
		if(File.Exists( Application.persistentDataPath + "/" + nombreAu) ){
			StartCoroutine( LoadAsset(nombreAu) );
		}else{
			Debug.Log("!!!!ERROR-----No existe archivo en DespliegaAumentado. La ruta es :" + Application.persistentDataPath + "/" + nombreAu);
		}

	}

	public IEnumerator LoadAsset(string nombreAu){  
		// Version 1 acts as the cache key, so once this URL is cached, later calls return the
		// cached copy.
		using(www = WWW.LoadFromCacheOrDownload("file://"+Application.persistentDataPath + 
					"/" + 
					nombreAu, 1))
		{
			yield return www;
			
			print("Is Done: "+www.isDone);
			
			if( File.Exists(Application.persistentDataPath + "/" + nombreAu) ){
				Debug.Log("Existe Asset en LoadAsset : " + Application.persistentDataPath + "/" + nombreAu);
			}else{
				Debug.Log("No existe archivo en LoadAsset");
			}

			AssetBundle bundle = www.assetBundle;
			
			GameObject tmpGO = bundle.mainAsset as GameObject;

			GameObject paquete = Instantiate(tmpGO) as GameObject;

			Control360view(paquete);
			
			paquete.gameObject.name = nombreAu;
			paquete.transform.localPosition = GetVector(objParam.pos);
			paquete.transform.localRotation = Quaternion.Euler( GetVector(objParam.rot));

			Vector3 tmpVector = GetVector(objParam.sca);
			
			// The stored scale is multiplied by ten, so "0.5;1;1" gives a local scale of (5, 10,
			// 10).
			paquete.transform.localScale = tmpVector*10;

			//despostes
			bundle.Unload(false);
			// Unload(false) frees the bundle's data but keeps the instantiated object alive.
			www.Dispose();
			www = null;

		}
	}

	/// <summary>
	/// Parses "x;y;z" with the invariant culture, so the decimal separator is always '.';
	/// "1.5;0;-2" gives (1.5, 0, -2). A null input keeps the two-element array and returns
	/// Vector3.zero, as does any string that does not split into exactly three parts.
	/// </summary>
	private Vector3 GetVector(string strVector){

		Vector3 tmpRegreso;

		string[] cortaString = new string[2] { string.Empty, string.Empty };

		if(strVector != null){
			cortaString = strVector.Split(';');
		}

		if(cortaString.Length != 3){
			Debug.Log("-- El vector no tiene 3 elementos");
			return Vector3.zero;
		}

		tmpRegreso.x  = float.Parse(cortaString[0], System.Globalization.CultureInfo.InvariantCulture);
		tmpRegreso.y  = float.Parse(cortaString[1], System.Globalization.CultureInfo.InvariantCulture);
		tmpRegreso.z  = float.Parse(cortaString[2], System.Globalization.CultureInfo.InvariantCulture);

		return tmpRegreso;

	}

	private void Control360view(GameObject newObjeto){

			// This overload finds only active children; each one hides its objDesabilita and shows
			// its objHabilita.
			Open360view[] bots = newObjeto.GetComponentsInChildren<Open360view>();
		
			foreach(Open360view bot in bots){
			
				bot.objDesabilita.gameObject.SetActive(false);
				bot.objHabilita.gameObject.SetActive(true);
			}
		
	}


}
