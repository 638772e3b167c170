/*
 * Plays legacy Animation clips on a set of target transforms, reading target, animName, iniTime,
 * endTime and animSpeed as parallel arrays by index. Start runs initAccion, which sets loop mode,
 * speeds and start times and looks up the ContetsManager. In button mode (botonazo), a Fire1 click
 * on this object's collider starts each idle target, or stops a playing one when stopDobleBoton is
 * set. With botonazo off, Update calls RunAnim on every frame instead. When the manager reports
 * trackLost, every target stops and targetReady is cleared.
 */
using UnityEngine;

public class RunAnimationV4 : MonoBehaviour {
	public Transform[] target;
	public string[] animName;
	public float[] iniTime;
	public float[] endTime;
	public float[] animSpeed;
	public bool loop = true;
	public bool botonazo = true;
	
	public bool targetReady;
	public bool stopDobleBoton;
	private ContetsManager contentsM;

	// Use this for initialization
	void Start () {
		initAccion();
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1") && botonazo ){
			Ray ray = (Camera.main != null ? Camera.main : FindObjectOfType<Camera>()).ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			// Only this object's collider is tested, with a reach of 10000 units, so clicks on
			// other objects do nothing here.
			if(transform.collider.Raycast(ray, out hit, 10000)){
				
				
				if(targetReady){
					for (int i = 0; i< target.Length; i++){
						if(!target[i].animation.isPlaying)
							RunAnim(i);
						else
							if(stopDobleBoton)
								StopAnim(i);
						
					}
				}
					
			}
		}
		else{
			if(!botonazo){
				RunAnim();
			}
		}
		// endTime may be shorter than target. Each covered target whose clip time reaches
		// endTime[i] is stopped and rewound to iniTime[i], or left where it stopped if that entry
		// is missing.
		if(endTime.Length > 0)
			for (int i = 0; i< endTime.Length; i++){
				if(target[i].animation[animName[i]].time >= endTime[i])
					StopAnim(i);
			}

		if(contentsM != null){
			if(contentsM.trackLost){
				StopAnim();
				targetReady = false;
			}
			else
				if(!botonazo && !targetReady){
					// Runs once when tracking returns in auto mode: every target is rewound and
					// played from the start, and targetReady then stays true.
					targetReady = true;
					ReestarAnimation(-1);
					RunAnim();
				}
		}
	
	}


	void initAccion(){

		if(target.Length > 0){
			targetReady = true;

			for (int i = 0; i< target.Length; i++){
				// A missing target keeps targetReady false, so taps do nothing, but the loops of
				// Update still index it.
				if(target[i] == null){
					targetReady = false;
					Debug.Log("No se encuentra el target '"+i+"' en initAccion ");
				}
				else{
					if(loop)
						target[i].animation.wrapMode = WrapMode.Loop;

				}

			}
		}

		if(GameObject.Find("ContetsManager") != null)
			contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		else
			Debug.Log("!!!ERROR No se encontro ContetsManager en RunAnimationV3/initAccion");


		// animSpeed and iniTime are indexed into target and animName, so neither may be longer
		// than those arrays.
		if(animSpeed.Length > 0){
			for (int i = 0; i< animSpeed.Length; i++){
				if(target[i] != null)
					target[i].animation[animName[i]].speed = animSpeed[i];


			}
		}

		if(iniTime.Length > 0){
			for (int i = 0; i < iniTime.Length; i++){
				if(target[i] != null)
					target[i].animation[animName[i]].time = iniTime[i];
			}
		}

	}

	public void RunAnim(int indice = -1){
		if( indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].animation.Play(animName[i]);

			}
		}
		else{
			target[indice].animation.Play(animName[indice]);
		}
	}

	/// <summary>
	/// Stopping all targets rewinds each clip to 0, while stopping a single target rewinds it to
	/// its iniTime entry.
	/// </summary>
	public void StopAnim(int indice = -1){
		if (indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].animation.Stop();
				target[i].animation[animName[i]].time = 0f;
			}
		}
		else{
			Debug.Log(iniTime.Length);
			target[indice].animation.Stop();
			if(iniTime.Length > indice){
				target[indice].animation[animName[indice]].time = iniTime[indice];
			}

		}
	}
	
	/// <summary>
	/// Toggles the clip speed between 0 and its animSpeed entry. For example, 1.5 becomes 0 and
	/// then 1.5 again, so resuming needs an animSpeed entry for that index.
	/// </summary>
	public void PauseAnim(int indice = -1){
		if (indice < 0){
			for (int i = 0; i< target.Length; i++){
				if (target[i].animation[animName[i]].speed == 0f){

					target[i].animation[animName[i]].speed = animSpeed[i];

				}
				else{
					
					target[i].animation[animName[i]].speed = 0f;
				}
			}
		}
		else{
			if (target[indice].animation[animName[indice]].speed == 0f){
				
				target[indice].animation[animName[indice]].speed = animSpeed[indice];
				
			}
			else{
				
				target[indice].animation[animName[indice]].speed = 0f;
			}
		}
	}

	// targetVisible
	public void SetTargetReady(int i){
		targetReady = (i == 1)?true:false;
	}

	/// <summary>
	/// Every target except index excepto (all targets when excepto is negative) is stopped, set to
	/// time 0 and played again.
	/// </summary>
	public void ReestarAnimation(int excepto){
		for (int i = 0; i< target.Length; i++){
			if ( excepto < 0
			|| (excepto >= 0 && excepto != i)){

				target[i].animation.Stop();
				target[i].animation[animName[i]].time = 0f;
				target[i].animation.Play(animName[i]);
			}

		}
		
	}
}
