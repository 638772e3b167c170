using UnityEngine;
using Vuforia;

/// <summary>
/// Tracking events of the cloud target template and of the copies that cloud recognition makes of it.
/// Found shows the target's content and plays its video; lost hides it, pauses the video, raises
/// ContetsManager.trackLost and goes back to scanning with cloud recognition on, unless the content is
/// pinned to the camera (isAssetStatic).
/// </summary>
public class CloudRecoTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	public bool videoEnable = false;
	public bool isAssetStatic = false;

	private TrackableBehaviour mTrackableBehaviour;
	private ContetsManager contenidos;

	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		if (GameObject.Find("ContetsManager") != null)
		{
			contenidos = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		}
		else
		{
			Debug.Log("!!!ERROR no se encontro ContetsManager en CloudRecoTrackableEventHandler");
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		// Lost is only a change from found to not found, so a target that was never found is left alone.
		if (Encontrado(newStatus))
		{
			OnTrackingFound();
		}
		else if (Encontrado(previousStatus))
		{
			OnTrackingLost();
		}
	}

	private bool Encontrado(TrackableBehaviour.Status estado)
	{
		return estado == TrackableBehaviour.Status.DETECTED ||
			estado == TrackableBehaviour.Status.TRACKED ||
			estado == TrackableBehaviour.Status.EXTENDED_TRACKED;
	}

	private void OnTrackingFound()
	{
		Muestra(true);
		if (contenidos != null)
		{
			contenidos.trackLost = false;
		}
		// The video is played from the file its player holds, so it also starts when it was created
		// while tracking was lost.
		Transform video = transform.Find("Video");
		if (videoEnable && video != null && video.GetComponent<MovieControl>() != null)
		{
			video.GetComponent<MovieControl>().StartPlay(video.GetComponent<VideoPlaybackBehaviour>().m_path);
		}
		NewGUI gui = FindObjectOfType<NewGUI>();
		if (gui != null)
		{
			gui.SetVisualizando();
		}
		if (contenidos != null && contenidos.newUI != null)
		{
			contenidos.newUI.EscaneandoVisibilidad(false);
		}
		Debug.Log("Trackable " + NombreTarget() + " found");
	}

	private void OnTrackingLost()
	{
		bool fijado = Fijado();
		// Pinned content goes under the camera before the target's children are hidden, so it stays on
		// screen.
		if (fijado)
		{
			foreach (AssetStatic asset in FindObjectsOfType(typeof(AssetStatic)))
			{
				asset.ParentCamera();
			}
		}
		Muestra(false);
		Transform video = transform.Find("Video");
		if (video != null && video.GetComponent<MovieControl>() != null)
		{
			video.GetComponent<MovieControl>().StopPlay();
		}
		if (fijado)
		{
			Debug.Log("Trackable " + NombreTarget() + " lost, contenido fijo en la camara");
			return;
		}
		if (contenidos != null)
		{
			contenidos.trackLost = true;
		}
		NewGUI gui = FindObjectOfType<NewGUI>();
		if (gui != null)
		{
			gui.SetEscaneando();
		}
		if (contenidos != null && contenidos.newUI != null)
		{
			contenidos.newUI.EscaneandoVisibilidad(true);
		}
		// Cloud recognition is turned back on so that another page can be found.
		CloudRecoBehaviour cloudReco = FindObjectOfType<CloudRecoBehaviour>();
		if (cloudReco != null)
		{
			cloudReco.CloudRecoEnabled = true;
		}
		Debug.Log("Trackable " + NombreTarget() + " lost");
	}

	/// <summary>
	/// Runs the tracking-lost path, for content that is closed while its target may still be tracked.
	/// </summary>
	public void JalarTrackingLost()
	{
		OnTrackingLost();
	}

	public void UseExtendedTracking(bool usar)
	{
		ImageTargetBehaviour target = GetComponent<ImageTargetBehaviour>();
		if (target == null)
		{
			Debug.Log("!!!ERROR no hay ImageTargetBehaviour en " + name);
			return;
		}
		if (usar)
			target.ImageTarget.StartExtendedTracking();
		else
			target.ImageTarget.StopExtendedTracking();
	}

	/// <summary>
	/// AssetStatic and DestruirObjeto set isAssetStatic on the template ("CloudRecoTarget") while the copies
	/// get the tracking events, so the flag of any handler counts.
	/// </summary>
	private bool Fijado()
	{
		foreach (CloudRecoTrackableEventHandler handler in FindObjectsOfType(typeof(CloudRecoTrackableEventHandler)))
		{
			if (handler.isAssetStatic)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Shows or hides the renderers and colliders under this target. For the current target this is
	/// ContetsManager.MuestraObjs, which leaves "NoVisible" objects as they are.
	/// </summary>
	private void Muestra(bool visible)
	{
		if (contenidos != null && contenidos.imageTg == transform)
		{
			contenidos.MuestraObjs(visible);
			return;
		}
		foreach (Renderer item in GetComponentsInChildren<Renderer>(true))
		{
			if (item.gameObject.tag != "NoVisible")
				item.enabled = visible;
		}
		foreach (Collider item in GetComponentsInChildren<Collider>(true))
		{
			if (item.gameObject.tag != "NoVisible")
				item.enabled = visible;
		}
	}

	private string NombreTarget()
	{
		return mTrackableBehaviour != null ? mTrackableBehaviour.TrackableName : name;
	}
}
