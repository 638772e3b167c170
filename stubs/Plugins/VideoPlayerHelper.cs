// Stand-in for VideoPlayerHelper, the plug-in over the device's media player that plays a video on a
// texture. Nothing is decoded or shown; the state follows game time (Time.time):
// - a file can be played when it exists and its bytes 4 to 7 are "ftyp" (the signature of the
//   .mp4/.m4v/.3gp files the player takes); any other file never gets ready;
// - its duration is its size at BytesPerSecond;
// - after Load it is NOT_READY for LoadSeconds, then READY (a file that can't be played stays
//   NOT_READY); Play makes it PLAYING, Pause PAUSED, and it is REACHED_END once the play position
//   passes the duration.
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class VideoPlayerHelper
{
	public enum MediaState { REACHED_END, PAUSED, STOPPED, PLAYING, READY, NOT_READY, ERROR }

	public const int BytesPerSecond = 32000;
	public const float LoadSeconds = 0.25f;

	string file;
	bool playable;
	float length, loadedAt, position, playingSince, playingFrom;
	MediaState state = MediaState.NOT_READY;

	static void Log (string s) { Debug.Log ("[VideoPlayer] " + s); }
	static string S (float seconds) { return seconds.ToString ("0.##", CultureInfo.InvariantCulture) + " s"; }

	static bool CanPlay (string path, out long size)
	{
		size = 0;
		if (string.IsNullOrEmpty (path) || !File.Exists (path)) return false;
		byte[] head = new byte[8];
		int n;
		using (FileStream f = File.OpenRead (path)) {
			size = f.Length;
			n = f.Read (head, 0, 8);
		}
		return n == 8 && Encoding.ASCII.GetString (head, 4, 4) == "ftyp";
	}

	public bool Load (string filename)
	{
		long size;
		file = filename;
		playable = CanPlay (filename, out size);
		length = (float)size / BytesPerSecond;
		position = 0f;
		loadedAt = Time.time;
		state = MediaState.NOT_READY;
		Log ("loading " + Path.GetFileName (filename));
		return true;
	}

	public bool Unload ()
	{
		if (file == null) return false;
		file = null;
		state = MediaState.NOT_READY;
		return true;
	}

	/// <summary>The device plays videos on a texture.</summary>
	public bool IsPlayableOnTexture () { return true; }

	float Position { get { return state == MediaState.PLAYING ? Mathf.Min (length, playingFrom + Time.time - playingSince) : position; } }

	public MediaState GetStatus ()
	{
		if (state == MediaState.NOT_READY && file != null && playable && Time.time >= loadedAt + LoadSeconds - 1E-05f) {
			state = MediaState.READY;
			Log ("ready: " + Path.GetFileName (file) + ", " + S (length));
		}
		if (state == MediaState.PLAYING && Position >= length) {
			position = length;
			state = MediaState.REACHED_END;
			Log ("reached the end of " + Path.GetFileName (file));
		}
		return state;
	}

	/// <summary>Plays from seekPosition (seconds); a negative one goes on from where it is.</summary>
	public bool Play (bool fullScreen, float seekPosition)
	{
		MediaState s = GetStatus ();
		if (s == MediaState.NOT_READY || s == MediaState.ERROR || s == MediaState.PLAYING) return false;
		playingFrom = seekPosition >= 0f ? Mathf.Min (seekPosition, length) : position;
		playingSince = Time.time;
		state = MediaState.PLAYING;
		Log ("playing " + Path.GetFileName (file) + " from " + S (playingFrom) + (fullScreen ? ", full screen" : ""));
		return true;
	}

	public bool Pause ()
	{
		if (GetStatus () != MediaState.PLAYING) return false;
		position = Position;
		state = MediaState.PAUSED;
		Log ("paused " + Path.GetFileName (file) + " at " + S (position));
		return true;
	}
}
