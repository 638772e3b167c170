// Stand-in for Unity's uGUI (UnityEngine.UI) and the assets and components it builds on (Sprite,
// Canvas): the components keep their state (text, sprite, colour, fill); nothing is drawn. The
// Player's `call` presses a uGUI button by calling the public method the button would call.
namespace UnityEngine
{
	public class Sprite : Object
	{
		Sprite () { }
	}

	public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		/// <summary>How much of a filled image shows, 0 to 1.</summary>
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01 (value); } }
	}
}
