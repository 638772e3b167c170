/*
 * Sends a web form to url when this collider is clicked or when SendForm is called, and plays one
 * of two animations depending on the reply. Fields are paired by index from names and values. The
 * optional device ID is also added. The bajando flag keeps a second request from starting while
 * one is still pending.
 */
using UnityEngine;
using System.Collections;

public class FormsControl : MonoBehaviour {
	
	public string[] names;
	public string[] values;
	public string url;
	public string rtnText;
	
	public RunAnimationV3 animacionSi;
	public RunAnimationV3 animacionNo;
	
	private WWWForm forma;
	public bool addID;
	
	private bool bajando = false;

	// Use this for initialization
	void Start () {
		forma = new WWWForm ();
		// values must have at least as many entries as names, because ArmaForma indexes values
		// with every index of names.
		if(names.Length!=values.Length || names.Length<0)
		{
			Debug.Log(" ERROR Incosistencia en names y values ");	
		}
	}

	// Update is called once per frame
		
		void Update () {
			if (Input.GetButtonDown ("Fire1")) 
			{
				if (!bajando) {
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit = new RaycastHit();
					if( transform.collider.Raycast(ray, out hit, 10000.0f) )
				  	{
				  		StartCoroutine(ArmaForma() );				
				  	}
				}
			}
		}
	
	
	public void SendForm()
	{
		if (!bajando) {
			StartCoroutine(ArmaForma() );
		}
	}
	
	IEnumerator ArmaForma()
	{	
		// Set before the request is built so that clicks and SendForm calls are ignored until the
		// reply arrives.
		bajando = true;	
		forma = new WWWForm ();
		if(addID) 
		{
			forma.AddField("PhoneID", SystemInfo.deviceUniqueIdentifier);	
		}		
		for(int i=0;i<names.Length;i++)
		{
			forma.AddField(names[i],values[i]);
		}		
		
		WWW w = new WWW ( url, forma );    
       
		yield return w;
		
		// Cleared before the result is checked, so a failed request can still be sent again.
		bajando = false;
		
		if(!string.IsNullOrEmpty(w.error))
		{	
			print("-----ERROR!!!!!!" + w.error);
		}
		else 
		{
			if (w.text != null && w.text.Trim() != string.Empty)
			{	
				Debug.Log("Back Data : " + w.text);
				// Needs an exact match with rtnText and does no trimming. A reply made only of
				// whitespace plays neither animation.
				if(w.text == rtnText && animacionSi!=null)
				{
					animacionSi.RunAnim(-1);	
				}				
				else if(w.text != rtnText && animacionNo!=null)
				{
					animacionNo.RunAnim(-1);
				}				
			}
			
		}
	}
}
