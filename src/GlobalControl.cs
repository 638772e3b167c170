/*
 * Keeps one scene-persistent object that holds player data, question data and game-mode state,
 * which other scripts reach through the static Instance. Awake sets up that singleton and limits
 * autorotation to the two portrait orientations. SaveData writes the saved question-update data
 * and question collection into two binary files under the persistent data path. LoadData reads
 * them back into the local-copy fields. The two check methods test whether each file exists, so
 * callers should check before loading, because a missing file makes File.Open throw.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class GlobalControl : MonoBehaviour
{
	public static GlobalControl Instance;
	public PlayerData savedPlayerData = new PlayerData();
	public QuestionUpdateData savedQuestionData = new QuestionUpdateData();
	public QuestionUpdateData LocalCopyOfData;
	
	public QuestionDataCollection savedQuestionCollection = new QuestionDataCollection();
	public QuestionDataCollection localCopyOfQuestionCollection;
	
	public System.Collections.Generic.List<int> CartasPasadas;
	public bool isgamedatauptodate = false;

	public int returning_action = 0;
	/// <summary>
	/// Set to 1–4 by the main-menu mode buttons and reset to 0 on logout.
	/// </summary>
	public int gametype = 0;

	public int throwedCat;

	public CurrentQuestion PreguntaActiva;
	
	void Awake ()
	{
		// The first instance survives scene loads; any later copy, such as one in a reloaded
		// scene, destroys its own GameObject.
		if (Instance == null) {
			DontDestroyOnLoad (gameObject);
			Instance = this;
		} else if (Instance != this) {
			Destroy (gameObject);
		}

		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.orientation = ScreenOrientation.AutoRotation; 
		

	}


	public void SaveData ()
	{

		if (!Directory.Exists (Application.persistentDataPath + "/GameData")) {
			Directory.CreateDirectory (Application.persistentDataPath + "/GameData");
		}

		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + "/GameData/questions_update.binary");
		LocalCopyOfData = Instance.savedQuestionData;
		bf.Serialize (file, LocalCopyOfData);
		file.Close ();

		BinaryFormatter bf2 = new BinaryFormatter ();
		FileStream file2 = File.Create (Application.persistentDataPath + "/GameData/questions.binary");
		localCopyOfQuestionCollection = Instance.savedQuestionCollection;
		bf2.Serialize (file2, localCopyOfQuestionCollection);
		file2.Close ();

		Debug.Log("Se supone que ya guardamos el archivo....");
	}

	public bool checkUpdateData ()
	{

		return File.Exists (Application.persistentDataPath + "/GameData/questions_update.binary");
		
	}

	public bool checkCuestionsData ()
	{
		
		return File.Exists (Application.persistentDataPath + "/GameData/questions.binary");
		
	}

	public void LoadData ()
	{
		BinaryFormatter bf = new BinaryFormatter ();
		// FileMode.Open requires the file to exist already; the finally block closes the stream
		// even if deserialization throws.
		FileStream file = File.Open (Application.persistentDataPath + "/GameData/questions_update.binary", FileMode.Open);
		try {
			LocalCopyOfData = (QuestionUpdateData)bf.Deserialize (file);
		} finally {
			file.Close ();
		}

		BinaryFormatter bf2 = new BinaryFormatter ();
		FileStream file2 = File.Open (Application.persistentDataPath + "/GameData/questions.binary", FileMode.Open);
		try {
			localCopyOfQuestionCollection = (QuestionDataCollection)bf2.Deserialize (file2);
		} finally {
			file2.Close ();
		}
	}

	public void downloadRemoteQuestions()
	{
	}
}
