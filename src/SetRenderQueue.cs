/*
 * On Awake, gives each renderer material the render queue at the same index of m_queues, stopping
 * at the shorter array.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake ()
	{
        Material[] mats = renderer.materials;
        for (int i=0; i<mats.Length && i<m_queues.Length; i++) {
            mats[i].renderQueue = m_queues[i];
            }
	}
}
