/*
 * Explota spawns the explo and chispas prefabs as children of this object, both at local position
 * (1, 0.18, -1) with no rotation.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	public Transform explo;
	public Transform chispas;

	// Use this for initialization
	void Start () {
	
	}

	public void Explota(){

		Transform tmpExoObj = Instantiate(explo, new Vector3(1.0f, 0.18f, -1.0f ), Quaternion.identity) as Transform;
		Transform tmpExoObj2 = Instantiate(chispas, new Vector3(1.0f, 0.18f, -1.0f ), Quaternion.identity) as Transform;

		tmpExoObj.parent = transform;
		tmpExoObj2.parent = transform;
		// The position is set again after parenting because the spawn position was given in world
		// space.
		tmpExoObj.localPosition = new Vector3(1.0f, 0.18f, -1.0f );
		tmpExoObj2.localPosition = new Vector3(1.0f, 0.18f, -1.0f );


		print("Si");

	}


}
