/*
 * Draws a fixed overlay on every GUI pass: a white bar with a centred logo along the bottom of the
 * screen, and a fullscreen button that loads the Main2 scene. Pressing Escape loads RAScene.
 * Screen sizes are read once in Start, and the drawing code uses those stored values.
 */
using UnityEngine;

public class ModelViewGUIC : MonoBehaviour 
{

	public Texture2D agregaFavoritos;
	public Texture2D pantallaCompleta;
	public Texture2D barraBlanca;
	public Texture2D logoRA;

	private float anchoScreen, altoScreen, anchoImg, altoImg;
	private GUIStyle miEstilo = new GUIStyle();
	
	// Use this for initialization
	void Start () 
	{
		Ini();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.LoadLevel ("RAScene");
			return;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}	
	}
	
	void OnGUI()
	{
		General();
		MainGUI();
	}
	
	
	void MainGUI()
	{
		if (GUI.Button(new Rect(anchoScreen * 0.68f, altoScreen * 0.1f, altoScreen * 0.1f, altoScreen * 0.1f), pantallaCompleta, miEstilo))
		{
			Application.LoadLevel("Main2");
		}
	}
	
	void Ini()
	{
		miEstilo.normal.background = null;
		miEstilo.alignment = TextAnchor.MiddleCenter;
		miEstilo.fontSize = 18;
		miEstilo.fontStyle = FontStyle.Bold;
		miEstilo.normal.textColor = Color.white;
		
		anchoScreen = Screen.width;
		altoScreen = Screen.height;
		
		anchoImg = anchoScreen / 4;
		altoImg = anchoScreen / 4;		
	}
	
	void General()
	{
		// anchoImg is a quarter of the width, so the bar is twice the screen width and starts half
		// a width to the left; for a width of 800 it spans x from -400 to 1200 across the bottom
		// 7.5% of the height.
		GUI.DrawTexture(new Rect(anchoScreen/2.0f - anchoImg*4.0f, altoScreen - altoScreen*0.075f, anchoImg *8.0f, altoScreen * 0.075f), barraBlanca);
		GUI.DrawTexture(new Rect(anchoScreen/2.0f - altoScreen * 0.075f * 0.5f, altoScreen - altoScreen*0.075f, altoScreen * 0.075f, altoScreen * 0.075f), logoRA);	
	}
}
