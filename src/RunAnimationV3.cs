/*
 * Drives one legacy Animation clip per target by index, with per-clip start times, end times and
 * speeds, and stops them while tracking is lost. initAccion validates targets, sets looping, finds
 * ContetsManager and applies animSpeed and iniTime per index. Update either toggles each target on
 * a tap when botonazo is set, or calls RunAnim every frame when it is not. It then stops any clip
 * whose time reached its endTime, and uses trackLost to stop all clips and clear targetReady,
 * replaying from zero once tracking returns in automatic mode. iniTime, endTime and animSpeed are
 * indexed like target and animName, so none may be longer than those.
 */
using UnityEngine;

public class RunAnimationV3 : MonoBehaviour
{

    public Transform[] target;
    public string[] animName;

    //--Tiempo Inicio y Tiempo terminar
    public float[] iniTime;
    public float[] endTime;

    public bool targetReady = false;

    //Controlador de ContetsManager
    private ContetsManager contentsM;

    public string cameraName = "ARCamera";

    public bool loop = true;

    //Boton para iniciar o switchar la animacion
    public bool botonazo = true;

    //--- Velocidad de la animacion
    public float[] animSpeed;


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

                    // Each target is toggled by its own play state, so one tap can start some
                    // clips and stop others.
                    for (int i = 0; i < target.Length; i++)
                    {
                        if (!target[i].animation.isPlaying)
                        {
                            RunAnim(i);
                        }
                        else
                        {
                            StopAnim(i);
                        }
                    }
                }
            }
        }
        //Solo para disparo inicial
        else if (!botonazo)
        {
           
                // Issued every frame while botonazo is false, so a clip stopped by the endTime
                // check is played again on the next frame.
                RunAnim();
            
        }


        if (endTime.Length > 0)
        {
            for (int i = 0; i < endTime.Length; i++)
            {
                // Only indices covered by endTime are checked; with endTime {3} and two targets,
                // only target 0 is stopped once its clip time reaches 3 seconds.
                if (target[i].animation[animName[i]].time >= endTime[i])
                {
                    StopAnim(i);
                }
            }

        }

        // StopAnim() rewinds every clip to 0 and clearing targetReady also blocks taps; with
        // botonazo set, targetReady stays false after tracking returns until SetTargetReady(1) is
        // called.
        if (contentsM != null)
        {
            if (contentsM.trackLost)
            {
                StopAnim();
                targetReady = false;
            }
            else if (!botonazo && !targetReady)
            {
                targetReady = true;
                // Resetting every clip to 0 and playing it, then calling RunAnim, restarts the
                // whole set together after tracking comes back.
                ReestarAnimation(-1);
                RunAnim();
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



        //Toma el gameObject del controlador del contenido (Para saber si el tracker esta siendo escaneado o no)
        if (GameObject.Find("ContetsManager") != null)
        {
            contentsM = GameObject.Find("ContetsManager").GetComponent<ContetsManager>();
        }
        else
        {
            Debug.Log("!!!ERROR No se encontro ContetsManager en RunAnimationV3/initAccion");
        }




        // Speeds are applied only for indices present in animSpeed; the rest keep their authored
        // speed.
        if (animSpeed.Length > 0)
            for (int i = 0; i < animSpeed.Length; i++)
                target[i].animation[animName[i]].speed = animSpeed[i];

        // Sets each clip's starting time before its first play, so playback begins at iniTime[i]
        // seconds.
        if (iniTime.Length > 0)
            for (int i = 0; i < iniTime.Length; i++)
                target[i].animation[animName[i]].time = iniTime[i];


    }

    //Ejecuta la animacion desde ele numero de indice, -1 son todas las animaciones
    public void RunAnim(int indice = -1)
    {

        // Any negative index, including the default -1, acts on every target.
        if (indice < 0)
        {
            for (int i = 0; i < target.Length; i++)
                target[i].animation.Play(animName[i]);
        }
        else
        {
            target[indice].animation.Play(animName[indice]);
        }



    }


    //Detiene la apnimacion con indice -1 para detener todas las animaciones
    public void StopAnim(int indice = -1)
    {

        if (indice < 0)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i].animation.Stop();
                target[i].animation[animName[i]].time = 0;
            }
        }
        else
        {
            Debug.Log(iniTime.Length);
            target[indice].animation.Stop();

            // When iniTime has an entry for this index, the clip is rewound to it instead of to 0
            // as in the all-clips branch; for example iniTime {2} and endTime {5} make target 0
            // cycle between 2 and 5 seconds in automatic mode.
            if (iniTime.Length > indice)
            {
                target[indice].animation[animName[indice]].time = iniTime[indice];
            }
        }

    }

    //Pausa
    public void PauseAnim(int indice = -1)
    {

        if (indice < 0)
        {
            for (int i = 0; i < target.Length; i++)
            {
                // Resuming reads animSpeed[i], so animSpeed needs an entry for every index that
                // gets paused.
                if (target[i].animation[animName[i]].speed == 0.0f)
                    target[i].animation[animName[i]].speed = animSpeed[i];
                else
                    target[i].animation[animName[i]].speed = 0.0f;
            }
        }
        else
        {
            if (target[indice].animation[animName[indice]].speed == 0.0f)
            {
                target[indice].animation[animName[indice]].speed = animSpeed[indice];
            }
            else
            {
                target[indice].animation[animName[indice]].speed = 0.0f;
            }
        }
    }

    //Setea o readianimation
    public void SetTargetReady(int i)
    {
        // Only 1 sets targetReady; any other value clears it.
        if (i == 1)
            targetReady = true;
        else
            targetReady = false;
    }

    //Resetea la animacion con indice excepto = -1 todas las animaciones se resetean
    public void ReestarAnimation(int excepto)
    {

        for (int i = 0; i < target.Length; i++)
        {
            // A negative excepto resets all targets; otherwise every index but excepto is reset,
            // so excepto 1 with three targets resets 0 and 2.
            if (excepto < 0 || (excepto >= 0 && excepto != i))
            {
                target[i].animation.Stop();
                target[i].animation[animName[i]].time = 0;
                target[i].animation.Play(animName[i]);
            }
        }
    }
}
