using UnityEngine;
using UnityEngine.UI;


public class RALoaderScriptsDummy : MonoBehaviour {
	
	/// <summary>
	/// Resets gametype and returning_action before loading "eldedor". throwedCat is left as it is.
	/// </summary>
	public void BackToHome()
	{
		GlobalControl.Instance.gametype = 0;
		GlobalControl.Instance.returning_action = 0;		
		Application.LoadLevel ("eldedor");
	}

}
