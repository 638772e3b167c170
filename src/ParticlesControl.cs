using UnityEngine;

/// <summary>
/// Starts and stops legacy ParticleEmitter emission on tap, or automatically after iniTime seconds
/// when botonazo is false.
/// </summary>
public class ParticlesControl : MonoBehaviour {

    //---Este metodo utiliza el legacy de la versión 3 de unity en el que se agrego ParticleEmitter
    public Transform[] particleSys;

    public float duracion;
    public bool botonazo;

    // Tiempo de disparo de particulas (Se utiliza el controlador de tiempo de unity: Time)
    private float tiempo;

    /// <summary>
    /// On tap, true starts emission and false stops it; the flag itself never changes here, so each
    /// tap repeats the same action.
    /// </summary>
    public bool muestra;

    /// <summary>
    /// A negative iniTime turns off automatic firing; 0 or more fires that many seconds after
    /// Start.
    /// </summary>
    public float iniTime = -1f;
    public bool ready = true;

    //---Inicializador
    void Start()
    {
        // tiempo starts at 0 unless set here, so in tap mode the timed stop waits for the first
        // tap.
        if (!botonazo && iniTime >= 0)
        {
            //Obetenemos el tiempo de la aplicacion
            tiempo = Time.time;
        }
    }

    void Update()
    {

        if (Input.GetButtonDown("Fire1") && botonazo && ready && Camera.main != null && ready)
        {



            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();


            if (transform.collider.Raycast(ray, out hit, 10000f))
            {
                if (muestra)
                {
                    Debug.Log("Disparo de particulas");
                    DisparaParticulas();

                    //Generaliza tiempo de duracion de la particula
                    if (botonazo && duracion > 0)
                    {
                        //Obtenemos el tiempo de la aplicacion
                        tiempo = Time.time;
                    }
                }
                else
                {
                    Debug.Log("Termina particulas");
                    TerminaParticulas();
				}
            }
        }

        //Disparo automatico al cargarse el objeto
        if (iniTime >= 0 && !botonazo && Time.time - tiempo >= iniTime)
        {
            Debug.Log("Disparo Automatico de particulas");
            DisparaParticulas();
        }

        // Si el tiempo transcurrido mayor a la duracion fija y el tiempo es mayor a 0
        if (iniTime >= 0 && !botonazo && duracion > 0 && Time.time - tiempo >= iniTime + duracion)
        {
            Debug.Log("Fin automatico de particulas ");
            TerminaParticulas();
        }
        // Si el tiempo transcurrido mayor a la duracion fija y el tiempo es mayor a 0
        else if (botonazo && duracion > 0 && Time.time - tiempo >= duracion && tiempo > 0)
        {
            TerminaParticulas();
        }
    }

    public void DisparaParticulas()
    {
        for (int i = 0; i < particleSys.Length; i++)
        {
            particleSys[i].particleEmitter.emit = true;
        }
    }

    public void TerminaParticulas()
    {
        for (int i = 0; i < particleSys.Length; i++)
        {
            particleSys[i].particleEmitter.emit = false;
        }
    }

    //Lanza una sola vez las particulas
    public void ShotParticles()
    {
        // Emit() sends a single burst instead of switching continuous emission on.
        for (int i = 0; i < particleSys.Length; i++)
        {
            particleSys[i].particleEmitter.Emit();
        }
    }
}
