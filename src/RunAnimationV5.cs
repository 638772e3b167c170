/*
 * Plays legacy Animation clips on parallel arrays of targets, clip names, start and end times and
 * speeds, in the same way as the button and tracking logic of RunAnimationV4. A click on an
 * already playing target is handled by alPresionarNuevamente instead of a plain stop. Resetting
 * uses Rewind, Sample and Stop, which leaves each target frozen on its first frame rather than
 * playing. Targets past their endTime are stopped every frame. Losing tracking stops all targets
 * and clears targetReady. In auto mode, the return of tracking resets and replays all targets.
 */
using UnityEngine;

public class RunAnimationV5 : MonoBehaviour {
	public Transform[] target;
	public string[] animName;
	public float[] iniTime;
	public float[] endTime;
	public float[] animSpeed;
	public bool loop = true;
	public bool botonazo = true;
	
	public bool targetReady;
	/// <summary>
	/// Decides what a click does to a target that is already playing. IGNORAR matches no branch, so
	/// the target keeps playing.
	/// </summary>
	public AccionBoton alPresionarNuevamente;
	private ContetsManager contentsM;
	private int idAnim;

	public enum AccionBoton{
		STOP,
		REINICIO,
		IGNORAR,
		STOPREINI
	}

	// Use this for initialization
	void Start () {
		initAccion();
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1") && botonazo ){
			Ray ray = (Camera.main != null ? Camera.main : FindObjectOfType<Camera>()).ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if(transform.collider.Raycast(ray, out hit, 10000)){
				
				
				if(targetReady){
					for (int i = 0; i< target.Length; i++){
						if(!target[i].animation.isPlaying)
							RunAnim(i);
						else{
							if(alPresionarNuevamente == AccionBoton.STOP)
								StopAnim(i);
							else
								if(alPresionarNuevamente == AccionBoton.REINICIO){
									// REINICIO resets every target and then plays target i.
									// Targets later in the loop are now idle and get played too,
									// but earlier ones stay stopped.
									ReestarAnimation(-1);
									RunAnim(i);
							}
							else
								if(alPresionarNuevamente == AccionBoton.STOPREINI){
									// STOPREINI leaves target i frozen on its first frame, so the
									// next click sees it idle and plays it.
									ReestarAnimation(i);
							}
						}
					}
				}
					
			}
		}
		// Once a clip's time reaches endTime[i], StopAnim rewinds it to its iniTime entry, or to 0
		// when that entry is missing.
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
	
	/// <summary>
	/// A negative index (the default) plays every target's clip; any other index plays only that
	/// target.
	/// </summary>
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

	public void SetIdAnim(int value){
		idAnim= value;
	}
	
	public void StopAnim(int indice = -1){
		if (indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].animation.Stop();
				target[i].animation[animName[i]].time = 0f;
			}
		}
		else{
			// A target with no iniTime entry is rewound to 0 here.
			target[indice].animation.Stop();
			if(iniTime.Length > indice){
				target[indice].animation[animName[indice]].time = iniTime[indice];
			}
			else{
				target[indice].animation[animName[indice]].time = 0f;
				
			}
			
		}
	}
	
	/// <summary>
	/// Resuming restores the animSpeed entry, so every paused index needs one. For example, a speed
	/// of 2 toggles to 0 and back to 2.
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
		// Only 1 sets targetReady; any other value clears it.
		targetReady = (i == 1)?true:false;
	}
	
	/// <summary>
	/// Rewind moves the clip time to 0, Sample applies that pose at once, and Stop halts playback,
	/// so the object shows its first frame while stopped. A negative index resets every target.
	/// </summary>
	public void ReestarAnimation(int indice){
		if( indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].animation.Rewind();
				target[i].animation.Sample();
				target[i].animation.Stop();
			}
		}
		else{
			target[indice].animation.Rewind();
			target[indice].animation.Sample();
			target[indice].animation.Stop();
		}
		
	}
}
