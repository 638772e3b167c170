using UnityEngine;

public class AumParam{
	
	public string pos; //-0.3, 0.4, 0.5
	public string rot;
	public string sca;
	public int appVersion;

}

/// <summary>
/// One overlay item of a target: placement relative to the target, source and the spawned object.
/// </summary>
public class Aumentado{
	public string nombreObj; //Nombre del Objeto
	public string tipoAsset; //ASSET (video, modelo, scena) o EMBEDED (Boton, Titulo, Body)
	//Posicion relativa al target
	public Vector3 pos;		
	public Vector3 rot;
	public Vector3 sca;
	public string version; //Version del target ARes
	public string url; //Path de descarga
	
	public string cuenta = string.Empty;
	public string publicacion = string.Empty;
	
	public Transform gObjeto;
	public int appVersion;
}
