/*
 * Spins objetoTrans about its y axis from an on-screen slider. OnGUI draws a slider spanning one
 * full turn from the starting y angle, and Update writes that value into the y Euler angle each
 * frame.
 */
using UnityEngine;

public class BarController : MonoBehaviour {
	private float hSliderValue ;
	private float anchoScreen;
	private float altoScreen;
	private float margenHor;
	private float margenVer;
	private bool barraActiva =true;
	private float iniRot;
	public float offsetPos;
	public GUISkin miSkin;
	public Transform objetoTrans;
	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
		if(objetoTrans!=null)
		{
			objetoTrans.transform.localRotation = Quaternion.Euler(objetoTrans.transform.localRotation.eulerAngles.x,hSliderValue,objetoTrans.transform.localRotation.eulerAngles.z);
		}
	}
	
	void OnGUI() {
		if(miSkin!=null)
		{
			GUI.skin=miSkin;
		}
		if(barraActiva)
		{
			// On a 1000-pixel-wide screen margenHor is 100, so the 800-pixel slider starts at x =
			// 100 and is centred; offsetPos raises it in steps of margenHor.
			hSliderValue = GUI.HorizontalSlider (new Rect ((anchoScreen/2 - (margenHor *4)), altoScreen -(margenHor*1.5f)-(margenHor*offsetPos) ,margenHor*8, margenVer), hSliderValue, iniRot, iniRot+360);
		}
	}
	
	void Init()
	{
		if(objetoTrans!=null)
		{
			iniRot = objetoTrans.localRotation.eulerAngles.y;
		}else
		{
			Debug.Log("No hay objeto asignado");
		}
		Debug.Log(iniRot);
		hSliderValue = iniRot;
		anchoScreen = Screen.width;
		altoScreen = Screen.height;
		margenHor = anchoScreen/10;
		margenVer= altoScreen/10;
	}
}
