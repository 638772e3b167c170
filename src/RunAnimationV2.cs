/*
 * Toggles a set of legacy Animation clips when the object carrying this component is tapped. Start
 * calls initAccion, which sets targetReady only when target is non-empty and every entry is
 * non-null, sets looping, and applies animSpeed when it is non-negative. Update, on a Fire1 press
 * with botonazo set, raycasts from the camera named cameraName against this object's collider. A
 * hit plays every target clip if this object's own animation is idle, or otherwise stops and
 * rewinds them. target and animName are indexed together, so animName needs at least as many
 * entries as target.
 */
using UnityEngine;

public class RunAnimationV2 : MonoBehaviour
{

    public Transform[] target;
    public string[] animName;

    public bool targetReady = false;

    public string cameraName = "ARCamera";

    public bool loop = true;

    public bool botonazo = true;

    //--- Velocidad de la animacion
    public float animSpeed = -1;

    // Use this for initialization
    void Start()
    {

        initAccion();
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetButtonDown("Fire1") && botonazo)
        {

            // When no object carries cameraName, the main camera's name replaces it for this and
            // every later frame; if neither exists the tap is ignored.
            if (GameObject.Find(cameraName) == null && Camera.main != null)
            {
                cameraName = Camera.main.name;

            }

            if (GameObject.Find(cameraName) != null)
            {
                Ray ray = GameObject.Find(cameraName).camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();

                if (transform.collider.Raycast(ray, out hit, 10000f) && targetReady)
                {
                    // The choice reads the Animation on this object, not on the targets, so
                    // toggling follows this object's own clip state.
                    if (!animation.isPlaying)
                    {
                        RunAnim();
                    }
                    else
                    {
                        StopAnim();
                    }
                }
            }




        }

    }

    //Rutina de inicializacion de las ejecuciones
    private void initAccion()
    {

        if (target.Length > 0)
        {
            targetReady = true;
            for (int i = 0; i < target.Length; i++)
            {
                if (target[i] == null)
                {
                    targetReady = false;
                    Debug.Log("No se encuentra el target '" + i + "' en initAccion ");
                }
                else if (loop)
                {
                    target[i].animation.wrapMode = WrapMode.Loop;
                }
            }

        }
        // The default animSpeed of -1 skips this loop and leaves each clip's speed as authored.
        if (animSpeed >= 0)
            for (int i = 0; i < target.Length; i++)
                target[i].animation[animName[i]].speed = animSpeed;


    }

    public void RunAnim()
    {
        for (int i = 0; i < target.Length; i++)
            target[i].animation.Play(animName[i]);
    }


    public void StopAnim()
    {
        for (int i = 0; i < target.Length; i++)
        {
            target[i].animation.Stop();
            // Rewinding to 0 makes the next RunAnim start each clip from its beginning.
            target[i].animation[animName[i]].time = 0;
        }
    }

    public void PauseAnim()
    {
        for (int i = 0; i < target.Length; i++)
        {
            // The first call sets speed to 0; the next restores animSpeed, or 1 when animSpeed is
            // negative (the default -1).
            if (target[i].animation[animName[i]].speed == 0.0f)
                target[i].animation[animName[i]].speed = animSpeed >= 0 ? animSpeed : 1f;
            else
                target[i].animation[animName[i]].speed = 0.0f;
        }
    }
}
