/*
 * Grows the main texture's tiling scale along U, V or both at scrollSpeed per second, counted from
 * when StartOffset runs. With auto, growth starts in Start; otherwise a click on this object's
 * collider starts it. ONCE stops when the scale reaches vueltasOnce. LOOP and LOOPSTOP keep
 * growing, and in LOOPSTOP each click toggles growth off and on.
 */
using UnityEngine;

public class TextureScaleCtrl : MonoBehaviour {
	public bool ejeU;
	public bool ejeV;
	public bool auto;
	public float scrollSpeed = 0.5f;
	public float vueltasOnce = 1;
	public TiposOffsets tipoOffset;
	
	public enum TiposOffsets{
		LOOP,
		ONCE,
		LOOPSTOP
	}
	
	private float xScale;
	private float yScale;
	private bool inicia;
	private float iniTime;
	
	private bool ready = true;
	// Use this for initialization
	void Start () {
		if(auto){
			StartOffset();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1") && !auto){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if(transform.collider.Raycast(ray, out hit, 10000) && ready){
				// In LOOP and ONCE, a click only starts idle growth, and clicks while growth runs
				// are ignored. In LOOPSTOP, a click stops running growth, and the next click
				// restarts it from scale 0 because StartOffset resets iniTime.
				if(tipoOffset != TiposOffsets.LOOPSTOP &&  !inicia)
					StartOffset();
				else
					if(inicia && tipoOffset == TiposOffsets.LOOPSTOP)
						DetieneOffset();
				else
						if(tipoOffset == TiposOffsets.LOOPSTOP)
						StartOffset();
			}
		}
		
		if(inicia)
			LoopOffset();
	}


	public void StartOffset(){
		inicia = true;
		iniTime = Time.time;
	}

	public void DetieneOffset(){
		inicia = false;
	}

	/// <summary>
	/// Scale equals elapsed seconds times scrollSpeed; for example, 4 s at 0.5 gives 2. An axis
	/// that is off keeps its last value, which starts at 0.
	/// </summary>
	public void LoopOffset(){
		if(ejeU)
			xScale = (Time.time - iniTime) *scrollSpeed;
		if(ejeV)
			yScale = (Time.time - iniTime) *scrollSpeed;

		// ONCE stops once U (or V, when only V is on) reaches vueltasOnce, e.g. speed 0.5 and 1 turn
		// stops after 2s.
		if((ejeU ? xScale : yScale) >= vueltasOnce && tipoOffset == TiposOffsets.ONCE){
			if(ejeU)
				xScale = vueltasOnce;
			if(ejeV)
				yScale = vueltasOnce;
			inicia = false;
		}
		renderer.material.SetTextureScale("_MainTex", new Vector2(xScale,yScale) );
	}

	/// <summary>
	/// These setters write the scale directly and zero the other axis. While growth runs,
	/// LoopOffset overwrites them on the next frame.
	/// </summary>
	public void SetOffsetXActual(float value){
		renderer.material.SetTextureScale("_MainTex", new Vector2(value,0) );
	}

	public void SetOffsetYActual(float value){
		renderer.material.SetTextureScale("_MainTex", new Vector2(0,value) );
	}

	public void SetOffsetXYActual(float value){
		renderer.material.SetTextureScale("_MainTex", new Vector2(value,value) );
	}

	public void setVueltasOnce(float value){
		vueltasOnce = value;
	}
}
