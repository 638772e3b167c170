using UnityEngine;

/// <summary>
/// Toggles the listed animations on tap, raycasting from the camera named cameraName.
/// </summary>
public class RunAnimation : MonoBehaviour {
	
	public Transform[] target;
	public string[] animName;
	
	/// <summary>
	/// Set by initAccion; any null entry in target turns off tap handling.
	/// </summary>
	public bool targetReady = false;
	
	public string cameraName = "ARCamera";
	
	public bool loop = true;
	
	//--- Velocidad de la animacion
	public float animSpeed = -1;
	
	// Use this for initialization
	void Start () {
		
		initAccion();
	}
	
	// Update is called once per frame
	void Update () {       

        // Acts on button release, unlike the other scripts, which act on press.
        if (Input.GetButtonUp("Fire1") && GameObject.Find(cameraName) != null)
		{
			Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
		
			if(transform.collider.Raycast(ray,out hit,10000f) && targetReady)
          	{
				// The playing check reads this object's own Animation component, not the targets',
				// so the toggle follows whatever this object plays.
				if(!animation.isPlaying)
				{
               		RunAnim();
				} else {
					StopAnim();
				}
			} 
		}	
	}
	
	//Rutina de inicializacion de las ejecuciones
	private void initAccion(){
		
		if(target.Length > 0){
			targetReady = true;
			for(int i = 0; i < target.Length; i++){
				if(target[i] == null){
					targetReady = false;
		       			Debug.Log("No se encuentra el target '"+ i + "' en initAccion ");
				}
				else if(loop) 
				{
						target[i].animation.wrapMode = WrapMode.Loop;
				}
			}
		
		}
		// animName must be at least as long as target; a negative animSpeed keeps each clip's own
		// speed.
		if(animSpeed >= 0)
			for(int i = 0; i< target.Length; i++)
	           			target[i].animation[animName[i]].speed =animSpeed;
	  
		
	}
	
	public void RunAnim(){
		for(int i = 0; i < target.Length; i++)
           target[i].animation.Play(animName[i]);
	}

	
	public void StopAnim(){
		for(int i = 0; i < target.Length; i++){
			target[i].animation.Stop();
	           // Resetting time to 0 makes the next Play start from the beginning.
	           target[i].animation[animName[i]].time = 0;}
	}
	
	/// <summary>
	/// The first call sets speed to 0; the next restores animSpeed, or 1 when animSpeed is negative
	/// (the default -1).
	/// </summary>
	public void PauseAnim(){
		for(int i = 0; i < target.Length; i++)
		{
			if(target[i].animation[animName[i]].speed == 0.0f)
	           	target[i].animation[animName[i]].speed = animSpeed >= 0 ? animSpeed : 1f;
			else
				target[i].animation[animName[i]].speed = 0.0f;
		}
	}
}
