// Stand-in for EtceteraAndroid, the bought Android plug-in (toasts, gallery, text to speech): a toast
// is a log line; saving to the gallery copies the image into the data folder's Gallery folder.
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	// the device's photo gallery
	static string GalleryFolder { get { return Path.Combine (Application.persistentDataPath, "Gallery"); } }

	public static void showToast (string text, bool useShortDuration)
	{
		Debug.Log ("[Toast] " + text);
	}

	/// <summary>Copies the image into the gallery as TITLE.ext (TITLE-2.ext, ... when taken); true when it is there.</summary>
	public static bool saveImageToGallery (string pathToPhoto, string title)
	{
		if (string.IsNullOrEmpty (pathToPhoto) || !File.Exists (pathToPhoto)) {
			Debug.Log ("[Gallery] no image at " + pathToPhoto);
			return false;
		}
		Directory.CreateDirectory (GalleryFolder);
		string ext = Path.GetExtension (pathToPhoto);
		string dest = Path.Combine (GalleryFolder, title + ext);
		for (int n = 2; File.Exists (dest); n++) dest = Path.Combine (GalleryFolder, title + "-" + n + ext);
		File.Copy (pathToPhoto, dest);
		Debug.Log ("[Gallery] saved " + dest);
		return File.Exists (dest);
	}

	public static void initTTS ()
	{
		Debug.Log ("[TTS] initialized");
	}
}
