using UnityEngine;

public class CameraPos : MonoBehaviour {

	Vector3 diferencia;
	float angulo;
	public Transform camara;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		diferencia = camara.transform.position - transform.position;
		// Only the horizontal X/Z angle is measured, folded into 0..90 by Abs; when diferencia.x
		// is 0 the division gives infinity and the angle is 90.
		angulo=Mathf.Rad2Deg*(Mathf.Atan(Mathf.Abs(diferencia.z/diferencia.x)));
		Debug.Log(angulo);
	}
}
