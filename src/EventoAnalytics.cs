/*
 * Sends a Unity Analytics custom event named nomEvent. INICIO sends once at Start, and BOTONAZO
 * sends when a Fire1 press hits this object's collider. EXTERNO sends only when LlamaEvento is
 * called directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class EventoAnalytics: MonoBehaviour {
	public enum TipoAccion {BOTONAZO, INICIO, EXTERNO};
	public TipoAccion accion;
	public string nomEvent;
	private bool presionado = true;
	
	// Use this for initialization
	void Start () {
		if(accion == TipoAccion.INICIO)
			LlamaEvento();
	}
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")){
			if(accion == TipoAccion.BOTONAZO){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				if (transform.collider.Raycast (ray, out hit, 10000.0F)){
					LlamaEvento();

				}
			}
		}
	}
	
	public void LlamaEvento()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		// The payload maps the event name to true and adds the device identifier; Add throws if
		// nomEvent is "UserID".
		dic.Add(nomEvent, presionado);
		dic.Add("UserID", SystemInfo.deviceUniqueIdentifier);

		UnityAnalytics.CustomEvent(nomEvent, dic);	
	}
}
