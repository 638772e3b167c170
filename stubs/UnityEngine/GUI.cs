// Stand-in for Unity's immediate-mode GUI (OnGUI): what is drawn is recorded, buttons follow the mouse.
namespace UnityEngine
{
	public static class GUI
	{
		internal static void BeginFrame () { }
		internal static void EndFrame () { }
	}
}
