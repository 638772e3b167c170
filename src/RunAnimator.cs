/*
 * Drives Mecanim Animators on the target transforms through one bool parameter per target, named
 * in paramName. Running a target sets its bool true and restores its speed from animSpeed, or 1
 * when the entry is missing. Stopping freezes it by setting the speed to 0. A Fire1 click on this
 * object's collider runs each target whose bool is false or whose speed is 0, and
 * alPresionarNuevamente chooses what happens to running ones. Losing tracking freezes every
 * target. In auto mode, the return of tracking clears and then reruns them all.
 */
using UnityEngine;

public class RunAnimator : MonoBehaviour {
	public Transform[] target;
	public string[] paramName;
	public float[] animSpeed;
	public bool loop = true;
	public bool botonazo = true;
	
	public bool targetReady;
	/// <summary>
	/// PAUSA freezes a running target, STOPREINI clears its bool and freezes it, and IGNORAR leaves
	/// it running.
	/// </summary>
	public AccionBoton alPresionarNuevamente;
	private ContetsManager contentsM;
	private string optionalParam;
	
	public enum AccionBoton{
		PAUSA,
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
						// Each target's own Animator decides whether its index runs, so a paused
						// or unset target runs again.
						if(!target[i].GetComponent<Animator>().GetBool(paramName[i]) || target[i].GetComponent<Animator>().speed == 0f)
							RunAnim(i);
						else{
							if(alPresionarNuevamente == AccionBoton.PAUSA)
								StopAnim(i);
							else
								if(alPresionarNuevamente == AccionBoton.STOPREINI){
									RestartAnimation(i);
							}
						}
					}
				}
					
			}
		}
		
		
		if(contentsM != null){
			if(contentsM.trackLost){
				StopAnim();
				targetReady = false;
			}
			else
				if(!botonazo && !targetReady){
					// Clearing the bools first means every target is set running again from a
					// known state.
					targetReady = true;
					RestartAnimation(-1);
					RunAnim();
				}
		}
		
		
	}
	
	
	void initAccion(){
		
		if(target.Length > 0){
			targetReady = true;
		}
		
		if(GameObject.Find("ContetsManager") != null)
			contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
		else
			Debug.Log("!!!ERROR No se encontro ContetsManager en RunAnimator/initAccion");
		
	}
	
	/// <summary>
	/// Every call restores the speed of all targets, not only the one at indice, so running one
	/// target also resumes any frozen ones.
	/// </summary>
	public void RunAnim(int indice = -1){
		for (int i = 0; i< target.Length; i++){
			if(animSpeed.Length > i)
				target[i].GetComponent<Animator>().speed = animSpeed[i];
			else
				target[i].GetComponent<Animator>().speed = 1f;
			
		}
		if( indice < 0){
			
			for (int i = 0; i< target.Length; i++){
				target[i].GetComponent<Animator>().SetBool(paramName[i],true);
				
			}
		}
		else{
			target[indice].GetComponent<Animator>().SetBool(paramName[indice],true);
		}
	}
	
	/// <summary>
	/// The bool parameter stays true, so the next click sees speed 0 and runs the target again.
	/// </summary>
	public void StopAnim(int indice = -1){
		if (indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].GetComponent<Animator>().speed = 0f;
			}
		}
		else{
			
			target[indice].GetComponent<Animator>().speed = 0f;
			
			
		}
	}
	
	// targetVisible
	public void SetTargetReady(int i){
		targetReady = (i == 1)?true:false;
	}
	
	/// <summary>
	/// Clears the bool, ends playback mode and sets the speed to 0. RunAnim must restore the speed
	/// before the target moves again. A negative index applies this to all targets.
	/// </summary>
	public void RestartAnimation(int indice){
		if( indice < 0){
			for (int i = 0; i< target.Length; i++){
				target[i].GetComponent<Animator>().SetBool(paramName[i],false);
				target[i].GetComponent<Animator>().StopPlayback();
				target[i].GetComponent<Animator>().speed = 0f;
			}
		}
		else{
			target[indice].GetComponent<Animator>().SetBool(paramName[indice],false);
			target[indice].GetComponent<Animator>().StopPlayback();
			target[indice].GetComponent<Animator>().speed = 0f;
		}
		
	}

	/// <summary>
	/// Like SetFloatParam below, this acts only on target[0], with a fixed parameter name.
	/// </summary>
	public void SetIntParam(int param){
		target[0].GetComponent<Animator>().SetInteger("IntParam", param);
	}

	public void SetFloatParam(float param){
		target[0].GetComponent<Animator>().SetFloat("FloatParam", param);

	}

	/// <summary>
	/// The stored name is what SetFloatOptionalParam passes to SetFloat, so this must be called
	/// first.
	/// </summary>
	public void SetOptionalParam(string paramName){
		optionalParam = paramName;
	}

	public void SetFloatOptionalParam(float param){
		target[0].GetComponent<Animator>().SetFloat(optionalParam, param);
		
	}
}
