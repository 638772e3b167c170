using UnityEngine;

/// <summary>
/// The video plane of the "Video" prefab. Inicia2 loads a file into the device's player (VideoPlayer),
/// which MovieControl then plays; m_path is the file loaded last; PlanoDims sizes the plane on the
/// target.
/// </summary>
public class VideoPlaybackBehaviour : MonoBehaviour {
	public string m_path = string.Empty;

	private VideoPlayerHelper mVideoPlayer = new VideoPlayerHelper();

	public VideoPlayerHelper VideoPlayer
	{
		get { return mVideoPlayer; }
	}

	/// <summary>
	/// Loads the file into the player. It is NOT_READY until the player has prepared it.
	/// </summary>
	public void Inicia2(string ruta)
	{
		m_path = ruta;
		mVideoPlayer.Unload();
		if (!mVideoPlayer.Load(m_path))
			Debug.Log("!!!ERROR no se pudo cargar el video " + m_path);
	}

	/// <summary>
	/// Width (x) and height (z) of the plane in the target's units; 0 keeps the prefab's size on that
	/// axis.
	/// </summary>
	public void PlanoDims(float ancho, float alto)
	{
		Vector3 escala = transform.localScale;
		if (ancho > 0)
			escala.x = ancho;
		if (alto > 0)
			escala.z = alto;
		transform.localScale = escala;
	}

	void OnDestroy()
	{
		mVideoPlayer.Unload();
	}
}
