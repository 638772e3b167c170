/*
 * Button handlers driven by action strings set in the Unity inspector. FunctionX maps those
 * strings to showing one of two model groups on the PortadaFeb target, returning to the cover,
 * revealing the cover buttons, or opening a URL. Visibility is changed by enabling renderers, and
 * for buttons also colliders, found by path under ImageTarg/PortadaFeb, so those objects must
 * exist when a handler runs. Each button's final state is its BotonControl.visible flag combined
 * by AND with the requested value. DisparaInicio and DetieneRepro start and stop a MovieControl on
 * this same object for index 0.
 */
using UnityEngine;
using Mono.Data.Sqlite;
using System.Collections.Generic;

public class GlobalFunctions : MonoBehaviour {

	#region Variables static
	private static Dictionary<string, int> dl;
	private static Dictionary<string, int> dm;
	#endregion

	#region Funciones

	// Funciones generales para cualquier boton, los parametros se le pasan en el inspector de Unity

	public void FunctionX(string action) {

		// The match is case-sensitive, and any unknown action falls to default and does nothing.
		switch(action){

			case "MuestraSauber" :
				MuestraSauber(true);
				// Showing a model also shows the return button and hides both cover buttons.
				ActivaBotonRegresar(true);
				MuestraBotonesPortada(false);
				break;

			case "MuestraMcLaren" :
				MuestraMcLaren(true);
				ActivaBotonRegresar(true);
				MuestraBotonesPortada(false);
				break;

			case "RegresaPortada" :
				RegresaPortada();
				break;

			case "MuestraBotonesPortada" :
				MuestraBotonesPortada(true);
				break;

			default :
				break;

		}

	}

	/// <summary>
	/// Overload for actions that need a second argument; only GoURL is handled.
	/// </summary>
	public void FunctionX(string action, string url) {

		switch(action){

			case "GoURL" :
				GoURL(url);
				break;

			default :
				break;

		}

	}


	#endregion

	void MuestraSauber(bool visible){ // Prende y apaga la visibilidad del objeto Sauber

		// If ImageTarg, PortadaFeb or the named child is missing, the chained lookup throws a
		// NullReferenceException. Every Renderer below the child is switched, so nested parts
		// change together.
		Renderer[] rends = GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("Sauber").GetComponentsInChildren<Renderer>();
		
		foreach(Renderer rend in rends) {
			
			rend.enabled = visible;
			
		}

	}

	void MuestraMcLaren(bool visible){ // Prende y apaga la visibilidad del objeto McLaren

		Renderer[] rends = GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("mclaren").GetComponentsInChildren<Renderer>();
		
		foreach(Renderer rend in rends) {
			
			rend.enabled = visible;
			
		}

	}

	/// <summary>
	/// Restores the cover: the cover buttons are shown, and both models and the return button are
	/// hidden.
	/// </summary>
	void RegresaPortada(){

		MuestraBotonesPortada(true);
		MuestraSauber(false);
		MuestraMcLaren(false);
		ActivaBotonRegresar(false);

	}

	void ActivaBotonRegresar(bool visible){

		// The right-hand lookup finds PortadaFeb directly by name. With visible true, the button
		// appears only if its BotonControl.visible is also true; with false, it is always hidden.
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonRegresar").GetComponent<Renderer>().enabled = GameObject.Find("PortadaFeb").transform.Find("BotonRegresar").GetComponent<BotonControl>().visible && visible;
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonRegresar").GetComponent<Collider>().enabled = GameObject.Find("PortadaFeb").transform.Find("BotonRegresar").GetComponent<BotonControl>().visible && visible; 
	}

	void MuestraBotonesPortada(bool visible){

		MuestraBotonSauber(visible);
		MuestraBotonMCLaren(visible);
	}

	//disparar y detener reproducción de transparencias

	public void DisparaInicio(int i){

		print("Disparo inicio");
		
		switch (i){

		case 0:
			print("play 2");
			// Only index 0 is handled. It needs a MovieControl on this same object and logs a
			// message if there is none.
			if(transform.GetComponent<MovieControl>() != null ){
				transform.GetComponent<MovieControl>().StartPlay( string.Empty );
			}else{
				print("!!!!ERRRor en global function: no se concuentra MOvieControl");
			}
			
			break;

		default:
			break;

		}

	}

	public void DetieneRepro(int i){

		switch (i)
		{
			
		case 0:

			// Only index 0 stops playback, through the MovieControl on this object.
			transform.GetComponent<MovieControl>().StopPlay();

			break;
			
		default:
			break;
			
		}

	}

	public void MuestraBotonSauber(bool visible){
		print("MuestraBotonSauber " + visible);
		// Uses the same rule as ActivaBotonRegresar: the renderer and collider are enabled only
		// when BotonControl.visible and visible are both true.
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonSauber").renderer.enabled = GameObject.Find("PortadaFeb").transform.Find("BotonSauber").GetComponent<BotonControl>().visible && visible;
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonSauber").collider.enabled = GameObject.Find("PortadaFeb").transform.Find("BotonSauber").GetComponent<BotonControl>().visible && visible; 
	}

	public void MuestraBotonMCLaren(bool visible){
		print("MuestraBotonMCLaren " + visible);
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonMCLaren").renderer.enabled = GameObject.Find("PortadaFeb").transform.Find("BotonMCLaren").GetComponent<BotonControl>().visible && visible;
		GameObject.Find("ImageTarg").transform.Find("PortadaFeb").transform.Find("BotonMCLaren").collider.enabled = GameObject.Find("PortadaFeb").transform.Find("BotonMCLaren").GetComponent<BotonControl>().visible && visible; 
	}

	//abrir página web
	void GoURL(string url) {

		// Opens the URL with the platform's default handler.
		Application.OpenURL(url);
		
	}

}
