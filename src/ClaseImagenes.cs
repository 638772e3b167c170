using UnityEngine;

/// <summary>
/// Name, device path and id of one stored image.
/// </summary>
public class ClaseImagenes : MonoBehaviour {
	public string nombre;
	public string path; //Path en el dispositivo
	public string id_Imagen;
}
