using UnityEngine;

/// <summary>
/// Same timing rules as ParticlesControl, but with ParticleSystem and a configurable action on tap.
/// </summary>
public class ParticlesControlV2 : MonoBehaviour
{

   

    public Transform[] particleSys;

    public float duracion;
    public bool botonazo;

    // Tiempo de disparo de particulas (Se utiliza el controlador de tiempo de unity: Time)
    private float tiempo;


    /// <summary>
    /// Mirrors the last Play or Stop sent through this class; SWICHEA uses it to decide the toggle.
    /// </summary>
    private bool playing;

    //---Dispara, detiene o switchea?
    public AccionPartic accionParticulas;
    //Lo hace automaticamente
    public float iniTime = -1f;
    public bool ready = true;


    //---Inicializador
    void Start()
    {
        // Requires at least one entry in particleSys, and its first element's state is taken as
        // the state of the whole group.
        playing = particleSys[0].particleSystem.isPlaying;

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
                    // DISPARA always plays, DETIENE always stops, and SWICHEA toggles based on
                    // playing.
                    if (accionParticulas == AccionPartic.DISPARA || (accionParticulas == AccionPartic.SWICHEA && !playing))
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
                    else if (accionParticulas == AccionPartic.DETIENE || (accionParticulas == AccionPartic.SWICHEA && playing))
                    {
                        Debug.Log("Termina particulas");
                        TerminaParticulas();
                    }
                }
           
         
        }

        //Disparo automatico al cargarse el objeto
        if (iniTime >= 0 && !botonazo && !playing && Time.time - tiempo >= iniTime && (duracion <= 0 || Time.time - tiempo < iniTime + duracion))
        {
            Debug.Log("Disparo Automatico de particulas");
            DisparaParticulas();
        }

        // Si el tiempo transcurrido mayor a la duracion fija y el tiempo es mayor a 0
        if (iniTime >= 0 && !botonazo && duracion > 0 && playing && Time.time - tiempo >= iniTime + duracion)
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
        playing = true;
        for (int i = 0; i < particleSys.Length; i++)
        {
            particleSys[i].particleSystem.Play();
        }
    }

    public void TerminaParticulas()
    {
        playing = false;
        for (int i = 0; i < particleSys.Length; i++)
        {
            particleSys[i].particleSystem.Stop();
        }
    }

    //Lanza una sola vez las particulas
    public void DisparaParticulas(int i)
    {

        // This overload uses the legacy particleEmitter, not particleSystem, so it needs an
        // emitter on that transform.
        particleSys[i].particleEmitter.Emit();

    }


    //---Enumerador de disparo de particulas
    public enum AccionPartic
    {
        DISPARA = 0,
        DETIENE = 1,
        SWICHEA = 2
    }


}
