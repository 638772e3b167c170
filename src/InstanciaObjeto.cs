/*
 * Spawns a copy of objeto at the world origin with zero rotation and unit scale. This runs when
 * Instanciar is called, or in Start if autoInstanciar is true.
 */
using UnityEngine;

public class InstanciaObjeto : MonoBehaviour
{
	public Transform objeto;
	
	/// <summary>
	/// Private and false by default, so Start spawns nothing unless this is changed in code.
	/// </summary>
	private bool autoInstanciar;
	
	private Vector3 pos = Vector3.zero;
	private Vector3 rot = Vector3.zero;
	private Vector3 sca = Vector3.one;

	// Use this for initialization
	void Start ()
	{
		if (autoInstanciar) {
			Instanciar ();	
		}
	}
	
	
	public void Instanciar ()
	{
		if (objeto == null) {
			Debug.Log ("!!!ERROR No se ha definido un objeto a instanciar");	
		} else {
			Transform objI = Instantiate (objeto, pos, Quaternion.Euler (rot)) as Transform;
			objI.localScale = sca;	
		}
	}
	
}
