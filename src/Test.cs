using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Test : MonoBehaviour 
{
	private WWW www;
		
    void Start()
    {
        StartCoroutine(LoadBundle());
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loads one image and applies it as this object's main texture when the request succeeds.
    /// </summary>
    public IEnumerator LoadBundle()
    {
        www = new WWW("http://203.0.113.20/index.php?archivo=12345.index.jpg");
        // Yielding the WWW suspends the coroutine until the download completes.
        yield return www;

        print("Is Done: " + www.isDone);

        // Needs a Renderer on this GameObject.
        if (string.IsNullOrEmpty(www.error))
            GetComponent<Renderer>().material.mainTexture = www.texture;
    }
}
