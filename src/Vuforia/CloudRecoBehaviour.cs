/*
 * A concrete Vuforia cloud recognition component that inherits all its behaviour from the abstract
 * base.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia
{
	public class CloudRecoBehaviour : CloudRecoAbstractBehaviour {

		
	}
}
