// Stand-in for UnityEngine.WWW: http(s) through HttpClient (sent to the WWW_SERVER setting), files from disk.
namespace UnityEngine
{
	public class WWW : YieldInstruction
	{
		internal static void FrameStep () { }
	}
}
