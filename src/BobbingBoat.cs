/*
 * Each frame bobs the object around height -0.15 by 0.06 and rocks it up to 5 degrees on x and z
 * from elapsed time.
 */
using UnityEngine;

public class BobbingBoat : MonoBehaviour 
{
    // Update is called once per frame
    void Update () 
    {
        Vector3 pos = transform.position;
        pos.y = Mathf.Cos(Time.time) * 0.06f - 0.15f;
        transform.position = pos;

        Vector3 rot = transform.eulerAngles;
        rot.x = Mathf.Sin(Time.time) * 5;
        // The 0.8 factor keeps roll out of step with pitch.
        rot.z = Mathf.Sin(Time.time * 0.8f) * 5;
        transform.eulerAngles = rot;
    }
}
