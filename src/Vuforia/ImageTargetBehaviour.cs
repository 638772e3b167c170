/*
 * Overrides CorrectScaleImpl to set this object's local scale to 10 on every axis. When an
 * ARCamera with a child Camera exists, it sets that camera's clip planes to 200 and 15000. Escalar
 * calls it directly.
 */
using UnityEngine;

namespace Vuforia
{
public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
{
	public int appVersion;
	private Transform arCamera;

	public void Escalar ()
	{
		CorrectScaleImpl ();
	}

	protected override bool CorrectScaleImpl()
	{
		// arCamera is only reassigned when ARCamera is found, so a camera found earlier is reused
		// otherwise.
		if (GameObject.Find ("ARCamera") != null) {	
			arCamera = GameObject.Find ("ARCamera").transform.Find ("Camera");
		}


		transform.localScale = new Vector3 (10f, 10f, 10f);

		if (arCamera != null) {
			arCamera.camera.nearClipPlane = 200;
				arCamera.camera.farClipPlane = 15000;
			} else {
				Debug.Log ("--Escala 10");		
		}
		return true;
	}
}
}
