// Stand-in for UnityEngine's stateful components the scripts drive (animation, sound, particles,
// physics body): they keep and advance their state; nothing is drawn or heard.
namespace UnityEngine
{
	public class Animation : Behaviour { }
	public class AudioSource : Behaviour { }
	public class Rigidbody : Component { }
	public class ParticleSystem : Component { }
	public class ParticleEmitter : Component { }
}
