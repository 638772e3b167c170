/*
 * Opens a saved favorite. DespliegaFavorito looks up the file's overlay type in the Overlays table
 * through ControlDBV2. Type 2 is played full-screen as a movie from persistentDataPath. Any other
 * result stores the name in PlayerPrefs and loads the ModeloView scene.
 */
using UnityEngine;

public class BotonFavorito: MonoBehaviour {
	public string fileName;
	ControlDBV2 controladorDB;

	// Use this for initialization
	void Start () {
		if(controladorDB == null)
			if(GameObject.Find("DBController") != null)
				controladorDB = GameObject.Find("DBController").GetComponent<ControlDBV2>();
	}
	
	public void DespliegaFavorito () {
		int tipoOverlay = -1;
		try{
			// Doubling each single quote keeps a name such as a'b from ending the SQL literal
			// early, and a null name becomes empty.
			string fileNameSql = (fileName ?? string.Empty).Replace("'", "''");
			tipoOverlay = controladorDB.SelectInt("SELECT ID_Tipo_Overlay FROM Overlays WHERE Overlay = '" + fileNameSql +"'", "ID_Tipo_Overlay");
			if (tipoOverlay == 2)
			{
				Handheld.PlayFullScreenMovie(Application.persistentDataPath + "/" + fileName, Color.black) ;
			}else	//En caso de ser cualquier otra cosa asumimos que es un modelo
			{
				ModeloViewer(fileName);
			}
		}catch( System.Exception e) {
			Debug.Log("!!!ERROR DespliegaFavorito : " + e.Message);
		}
	}
	
	void ModeloViewer (string modeloName)
	{
		PlayerPrefs.SetString("Aumendato", modeloName);
		Application.LoadLevel("ModeloView");
	}
	
	public void Destruye()
	{
		Destroy (gameObject);
	}
}
