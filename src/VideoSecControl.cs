/*
 * Plays a numbered image sequence on this renderer's material at fps frames per second. Start
 * builds the frame list from resources named after firstImage, or from PreLoadedText when that
 * array has entries. Update swaps the texture each time the frame interval passes, then loops or
 * stops at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoSecControl : MonoBehaviour {
	public float fps;
	public Texture2D firstImage;
	public int nImages;
	public int nDigits;
	public bool loop;
	private string baseName;
	private string imageName;
	private int imageN;
	private int imgActual;
	private string zeroFill;
	private int firstDigit;
	private float timebImages;
	private float lastTime;
	
	public Texture2D[] PreLoadedText;
	
	private List<Texture2D> secuencia = new List<Texture2D>();
	
	void Start () {
		try{
			if(firstImage!=null){
				// The last nDigits characters hold the start number; for clip0005 with nDigits 4,
				// baseName is clip and the first frame is 5.
				firstDigit = int.Parse(firstImage.name.Substring(firstImage.name.Length-nDigits));
				imageN = firstDigit;
				baseName = firstImage.name.Substring(0, firstImage.name.Length-nDigits);
			}
			
			string fill = "000000000000000000000000000000000000000000000000000000000000000";
			// A format of nDigits zeros pads numbers, so 7 formatted with 0000 becomes 0007.
			zeroFill = fill.Substring(0,nDigits);
			
			for(int i=imageN; i<imageN+nImages;i++){
				imageName = baseName+i.ToString(zeroFill);
				if(PreLoadedText.Length == 0){
					secuencia.Add(Resources.Load(imageName) as Texture2D);
				}else{
					secuencia.Add(PreLoadedText[i-imageN]);
				}
			}
			
			timebImages = 1/fps;
			lastTime = Time.time;
		}catch(System.Exception e){
			Debug.Log("!!ERROR  :"+e);
		}
	}
	
	void Update () {
		try{
			if(imgActual >= 0 && Time.time - lastTime >= timebImages)
            {
				renderer.material.mainTexture = secuencia[imgActual];
				imgActual++;
				lastTime = Time.time;
			}
			if(imgActual >= nImages){
				if(loop){
					imgActual=0;
				}else{
					// Setting -1 stops playback, because Update advances only while imgActual is
					// zero or more.
					imgActual = -1;
				}
			}
		}catch(System.Exception e){
			Debug.Log("!!ERROR video SEc : "+e);
		}
	}
}
