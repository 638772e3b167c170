// Stand-in for UnityEngine's stateful components the scripts drive (legacy Animation with its
// states, Animator, AudioSource, ParticleSystem, the legacy ParticleEmitter, Rigidbody, TextMesh) and
// the Collision a contact reports: they keep and advance their state each frame and log what starts
// and stops; nothing is drawn, heard or simulated beyond that (no gravity, no collision response).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>One clip of an Animation: its time runs at its speed while it plays.</summary>
	[Serializable]
	public class AnimationState
	{
		internal string name = "";
		internal float length;
		public float time;
		public float speed = 1f;
		internal bool enabled;
		public AnimationState () { }
		public override string ToString ()
		{
			return name + " " + time.ToString ("0.###", CultureInfo.InvariantCulture) + "/" + length.ToString ("0.###", CultureInfo.InvariantCulture)
				+ " x" + speed.ToString ("0.###", CultureInfo.InvariantCulture) + (enabled ? " playing" : "");
		}
	}

	/// <summary>The legacy Animation: clips by name (scene field "clips": {"Name": length}).</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState> ();
		WrapMode mode = WrapMode.Default;

		Dictionary<string, float> clips {
			set {
				foreach (KeyValuePair<string, float> c in value) {
					AnimationState s = this [c.Key];
					if (s == null) states.Add (s = new AnimationState { name = c.Key });
					s.length = c.Value;
				}
			}
		}

		public WrapMode wrapMode { get { return mode; } set { mode = value; } }
		public bool isPlaying { get { return states.Any (s => s.enabled); } }
		public AnimationState this [string name] { get { return states.FirstOrDefault (s => s.name == name); } }

		/// <summary>Plays the clip from its current time and stops the others; a playing clip goes on.</summary>
		public bool Play (string name)
		{
			AnimationState s = this [name];
			if (s == null) {
				Debug.LogWarning ("The animation state " + name + " could not be played because it couldn't be found on " + this.name);
				return false;
			}
			foreach (AnimationState o in states)
				if (o != s && o.enabled) StopState (o);
			if (!s.enabled) {
				s.enabled = true;
				Debug.Log ("[Animation] " + this.name + " plays " + s.name);
			}
			return true;
		}

		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop () { foreach (AnimationState s in states) StopState (s); }
		void StopState (AnimationState s)
		{
			if (s.enabled) Debug.Log ("[Animation] " + name + " stops " + s.name);
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind () { foreach (AnimationState s in states) s.time = 0f; }
		/// <summary>Would pose the object at the current times; there is no pose to apply here.</summary>
		public void Sample () { }

		internal override void OnFrame ()
		{
			foreach (AnimationState s in states) {
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				bool past = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
				// Once (and Default) ends the clip at its end and rewinds it; the other modes run on.
				if (past && (mode == WrapMode.Once || mode == WrapMode.Default)) {
					s.enabled = false;
					s.time = 0f;
					Debug.Log ("[Animation] " + name + " ends " + s.name);
				}
			}
		}
	}

	/// <summary>The Animator: its parameters by name and its speed; there is no state machine to run.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		float rate = 1f;

		public float speed {
			get { return rate; }
			set {
				if (rate != value) Debug.Log ("[Animator] " + name + " speed " + value.ToString ("0.###", CultureInfo.InvariantCulture));
				rate = value;
			}
		}

		void Set (string param, object value)
		{
			object old;
			if (param == null) throw new ArgumentNullException ("name");
			if (!parameters.TryGetValue (param, out old) || !old.Equals (value))
				Debug.Log ("[Animator] " + name + " " + param + " = " + Convert.ToString (value, CultureInfo.InvariantCulture));
			parameters [param] = value;
		}
		public void SetBool (string name, bool value) { Set (name, value); }
		public bool GetBool (string name)
		{
			object v;
			return name != null && parameters.TryGetValue (name, out v) && v is bool && (bool)v;
		}
		public void SetInteger (string name, int value) { Set (name, value); }
		public void SetFloat (string name, float value) { Set (name, value); }
		/// <summary>Ends playback of recorded frames; nothing is ever recorded here, so the state stays as it is.</summary>
		public void StopPlayback () { }
	}

	/// <summary>A sound asset, known by its name.</summary>
	public class AudioClip : Object
	{
		AudioClip () { }
	}

	/// <summary>An AudioSource plays its clip from `time` until stopped.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float time;
		bool playing;

		public bool isPlaying { get { return playing; } }
		/// <summary>Starts the clip; a playing one starts again from the beginning.</summary>
		public void Play ()
		{
			if (playing) time = 0f;
			playing = true;
			Debug.Log ("[AudioSource] " + name + " plays " + (clip != null ? clip.name : "no clip"));
		}
		public void Stop ()
		{
			if (playing) Debug.Log ("[AudioSource] " + name + " stops");
			playing = false;
			time = 0f;
		}
		internal override void OnFrame () { if (playing) time += Time.deltaTime; }
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		bool playing;

		void Awake () { if (playOnAwake) Play (); }
		public bool isPlaying { get { return playing; } }
		public void Play ()
		{
			if (!playing) Debug.Log ("[ParticleSystem] " + name + " plays");
			playing = true;
		}
		public void Stop ()
		{
			if (playing) Debug.Log ("[ParticleSystem] " + name + " stops");
			playing = false;
		}
	}

	/// <summary>The legacy particle emitter: continuous emission on or off, and single bursts.</summary>
	public class ParticleEmitter : Component
	{
		bool emitting = true;
		int bursts;

		public bool emit {
			get { return emitting; }
			set {
				if (emitting != value) Debug.Log ("[ParticleEmitter] " + name + (value ? " emits" : " stops emitting"));
				emitting = value;
			}
		}
		public void Emit ()
		{
			bursts++;
			Debug.Log ("[ParticleEmitter] " + name + " burst " + bursts);
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>A body that moves at its velocity; forces change the velocity (no gravity, no contacts).</summary>
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public bool freezeRotation;

		public void AddForce (Vector3 force, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
			case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		internal override void OnFrame () { transform.position += velocity * Time.deltaTime; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>What a physics contact reports; the stand-in has trigger contacts only, so none is made.</summary>
	public class Collision
	{
		public Transform transform { get; internal set; }
	}
}
