using UnityEngine;


/// <summary>
/// Scrolls the main texture offset of this renderer's material over time, along U, V or both.
/// </summary>
public class OffsetCtrl : MonoBehaviour {
	
	public bool ejeU;
	public bool ejeV;
	public float scrollSpeed = 0.5f;

	/// <summary>
	/// When auto is set, scrolling starts in Start and clicks are ignored.
	/// </summary>
	public bool auto;
	
	public TiposOffsets tipoOffset;
	
	public enum TiposOffsets
	{
		LOOP,
		ONCE,
		LOOPSTOP
	}
	
	public float vueltasOnce = 1f;	
	private float xOffset;
	private float yOffset;	
	private bool inicia;
	private float iniTime;

	bool ready=true;
	
	void Start () {	
		if (auto) {
			StartOffset();	
		}
	}
	
	void Update ()
	{
		// Versión escritorio con botonazo
		if (Input.GetButtonDown ("Fire1") && !auto) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (transform.collider.Raycast (ray, out hit, 10000f) && ready) {
				
				// ONCE and LOOP start only when idle. LOOPSTOP works as a start/stop toggle on
				// each click.
				if (tipoOffset!=TiposOffsets.LOOPSTOP && !inicia)
				{
					StartOffset();					
				}
				else if(inicia && tipoOffset==TiposOffsets.LOOPSTOP)
				{
					DetieneOffset();
				}
				else if(tipoOffset==TiposOffsets.LOOPSTOP)
				{
					StartOffset();
				}
			}
		}
		
		if(inicia){
			LoopOffset();
		}
	}	
	
	
	public void StartOffset()
	{		
		inicia = true;		
		// A restart measures time from now, so the offset begins again at 0 and does not resume.
		iniTime = Time.time;
	}
	
	public void DetieneOffset()
	{
		inicia = false;
	}
	
	public void LoopOffset()
	{
		if (ejeU) {
			// Grows linearly with time; for example, 2 seconds at a scrollSpeed of 0.5 gives 1.0.
			// An axis that is off keeps its last value, which starts at 0.
			xOffset = (Time.time - iniTime) * scrollSpeed;
		} 
		if (ejeV) {
			yOffset = (Time.time - iniTime) * scrollSpeed;
		} 
		
		// ONCE checks the U offset, or the V offset when only V scrolls, then pins both offsets at
		// vueltasOnce and stops.
		if ((ejeU ? xOffset : yOffset) >= vueltasOnce && tipoOffset == TiposOffsets.ONCE) 
		{
			xOffset=vueltasOnce;
			yOffset=vueltasOnce;
			inicia = false;	
		}
		
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(xOffset, yOffset));
	}
	
	public void SetOffsetXActual(float value){
		// Sets the offset directly and sets the other axis to 0. While scrolling is running, the
		// next LoopOffset overwrites it.
		renderer.material.SetTextureOffset("_MainTex", new Vector2(value,0));
	}
	
	public void SetOffsetYActual(float value){
		renderer.material.SetTextureOffset("_MainTex", new Vector2(0,value));
	}
	
	public void SetOffsetXYActual(float value){
		renderer.material.SetTextureOffset("_MainTex", new Vector2(value,value));
	}
	
	public void setVueltasOnce(float value){
		vueltasOnce=value;
	}
}
