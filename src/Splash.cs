/*
 * Sets up the opening scene: it picks which panel is visible and keeps the locally stored question
 * catalogue in step with a remote server. Start launches two coroutines that run interleaved.
 * InitialChecks chooses the panels from the saved login flag and returning_action. checkRemoteData
 * fetches update metadata and compares it with the local copy in GlobalControl. When there is no
 * local data, the metadata differs, or the stored question count disagrees, QuestionsDownload
 * fetches every question, builds QuestionObjects, stores them in
 * GlobalControl.savedQuestionCollection and calls SaveData.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;

public class Splash : MonoBehaviour {

	public GameObject GOSplashsCO;
	public GameObject GOLoginCO;
	public GameObject GORegisterCO;
	public GameObject GOMainMenuCO;
	public GameObject GOCategorySelectionCO;
	public GameObject GOCategorySelectionSTN;
	public GameObject GOQuestionHolderCO;
	public GameObject GOGreenGrassBGCO;
	public GameObject GOCorrectAnswer;
	public GameObject GOIncorrectAnswer;
	public Text returnProduct ;
	public Text userName ;
	
	
	public string json;
	public PlayerData localPlayerData = new PlayerData();
	public QuestionUpdateData localQuestionData = new QuestionUpdateData();
	public QuestionUpdateData remoteQuestionData = new QuestionUpdateData();
	/// <summary>
	/// remoteCopyOfQuestionCollection receives each question parsed by QuestionsDownload.
	/// </summary>
	public QuestionDataCollection localCopyOfQuestionCollection = new QuestionDataCollection();
	public QuestionDataCollection remoteCopyOfQuestionCollection = new QuestionDataCollection();
	
	void Start () {
		
		// Both coroutines start in the same frame. The panel choice never waits for the network.
		StartCoroutine ( InitialChecks() );
		StartCoroutine ( checkRemoteData() );
		
	}
	
	
	
	
	private IEnumerator InitialChecks()
	{
		// The logged-in path never yields, so its panels are set during Start. All nine panels are
		// hidden first so that only the one chosen below shows.
		if(GlobalControl.Instance.savedPlayerData.AmILogedIn){
			userName.text = GlobalControl.Instance.savedPlayerData.Username;
			GOSplashsCO.SetActive(false);
			GOLoginCO.SetActive(false);
			GORegisterCO.SetActive(false);
			GOMainMenuCO.SetActive(false);
			GOCorrectAnswer.SetActive(false);
			GOIncorrectAnswer.SetActive(false);
			GOCategorySelectionCO.SetActive(false);
			GOCategorySelectionSTN.SetActive(false);
			GOQuestionHolderCO.SetActive(false);
			
			// returning_action 1 reopens the question holder. 0 and any other value show the main
			// menu.
			switch(GlobalControl.Instance.returning_action)
			{
			case 0:
				GOMainMenuCO.SetActive(true);
				break;
				
			case 1:
				GOQuestionHolderCO.SetActive(true);
				break;
				
			default:
				GOMainMenuCO.SetActive(true);
				break;
			}
			
			
		}
		else
		{
			GOSplashsCO.SetActive(true);
			GOLoginCO.SetActive(false);
			GORegisterCO.SetActive(false);
			GOMainMenuCO.SetActive(false);
			GOCorrectAnswer.SetActive(false);
			GOIncorrectAnswer.SetActive(false);
			GOCategorySelectionCO.SetActive(false);
			GOCategorySelectionSTN.SetActive(false);
			GOQuestionHolderCO.SetActive(false);
			// WaitForSeconds uses scaled time, so the splash stays 5 game seconds before the login
			// panel replaces it.
			yield return new WaitForSeconds(5);
			GOLoginCO.SetActive(true);
			GOSplashsCO.SetActive(false);
		}
		
	}
	
	
	
	
	private IEnumerator checkRemoteData()
	{
		// yield return waits until the request finishes. A null error means the text can be
		// parsed.
		WWW w = new WWW("http://quiz-backend.example/options/getCurrentUpdate");
		
		yield return w;
		// On a network error nothing below runs and nothing is logged, so the local catalogue
		// stays as it is.
		if (w.error == null)
		{
			JSONNode N = JSONNode.Parse(w.text);
			string txt_update_id = N["update_id"].Value;
			string update_date = N["update_date"].Value;
			string txt_current_questions = N["current_questions"].Value;
			string txt_current_cards = N["current_cards"].Value;

			
			// Each count must parse as an integer. Non-numeric text makes int.Parse throw, which
			// ends this coroutine before any comparison or download.
			int update_id = int.Parse(txt_update_id);
			int current_questions = int.Parse(txt_current_questions);
			int current_cards = int.Parse(txt_current_cards);
			// Both checks must pass; && skips checkCuestionsData when checkUpdateData fails.
			// Otherwise the code goes to the branch that builds local data from scratch.
			if(GlobalControl.Instance.checkUpdateData() && GlobalControl.Instance.checkCuestionsData())
			{
				// LoadData runs before LocalCopyOfData is read below.
				GlobalControl.Instance.LoadData ();
				// All four fields must match. The date is compared as an exact string, so any
				// difference in id, date, question count or card count triggers a new download.
				if(GlobalControl.Instance.LocalCopyOfData.UpdateID == update_id && GlobalControl.Instance.LocalCopyOfData.UpdateDate == update_date 
				   && GlobalControl.Instance.LocalCopyOfData.CurrentQuestions == current_questions && GlobalControl.Instance.LocalCopyOfData.CurrentCards == current_cards)
				{
					
					// Si los datos son iguales, todo normal...
					
					GlobalControl.Instance.isgamedatauptodate = true;
					
					// The metadata matches but the stored list is a different size. For example,
					// CurrentQuestions 120 with 118 stored questions downloads again.
					if(GlobalControl.Instance.LocalCopyOfData.CurrentQuestions != GlobalControl.Instance.localCopyOfQuestionCollection.Question.Count)
					{	
						// QuestionUpdateData is a class, so after this assignment
						// savedQuestionData and LocalCopyOfData name the same object.
						GlobalControl.Instance.savedQuestionData = GlobalControl.Instance.LocalCopyOfData;
						StartCoroutine ( QuestionsDownload() );
						Debug.Log("No coincide el tamano del update con el de las preguntas");
					}
					
					
					QuestionObject Pregunta = GlobalControl.Instance.localCopyOfQuestionCollection.Question.Find(
						QuestionObject => QuestionObject.QuestionID == 2 );
					
					if(Pregunta != null)
						Debug.Log(Pregunta.QuestionQuestion);
				}
				else
				{
					// Si no son iguales, actualizar el catalogo, y almacenar los nuevos datos...
					Debug.Log("Hay una actualizaci'on");
					
					// The new metadata is stored before the download starts. QuestionsDownload
					// does not set these fields itself.
					GlobalControl.Instance.savedQuestionData.UpdateID = update_id;
					GlobalControl.Instance.savedQuestionData.UpdateDate = update_date;
					GlobalControl.Instance.savedQuestionData.CurrentQuestions = current_questions;
					GlobalControl.Instance.savedQuestionData.CurrentCards = current_cards;
					
					
					StartCoroutine ( QuestionsDownload() );
				}
				
				
				
			}
			else
			{
				// Si no hay nada que guardar, vamos a crear el local.
				print ("No existe informacion local...");
				
				// Same steps as the mismatch branch, taken when no local data exists.
				GlobalControl.Instance.savedQuestionData.UpdateID = update_id;
				GlobalControl.Instance.savedQuestionData.UpdateDate = update_date;
				GlobalControl.Instance.savedQuestionData.CurrentQuestions = current_questions;
				GlobalControl.Instance.savedQuestionData.CurrentCards = current_cards;
				
				
				StartCoroutine ( QuestionsDownload() );
			}
			
			
		}
		
	}
	
	private IEnumerator QuestionsDownload()
	{
		
		
		WWW q = new WWW("http://quiz-backend.example/options/getAllQuestions");
		yield return q;
		if (q.error == null)
		{
			
			
			// The response is read as an array of question objects. id and card go through AsInt,
			// and the other fields are kept as strings.
			JSONNode Q = JSONNode.Parse(q.text);
			List<QuestionObject> QuestionL = new List<QuestionObject>();
			for(int i = 0 ; i < Q.Count ; i++){
				QuestionObject QuestFromJson = new QuestionObject();
				QuestFromJson.QuestionID = Q[i]["id"].AsInt;
				QuestFromJson.QuestionCard = Q[i]["card"].AsInt;
				QuestFromJson.QuestionCat = Q[i]["category"].Value;
				QuestFromJson.QuestionQuestion = Q[i]["question"].Value;
				QuestFromJson.QuestionAns1 = Q[i]["answer_1"].Value;
				QuestFromJson.QuestionAns2 = Q[i]["answer_2"].Value;
				QuestFromJson.QuestionAns3 = Q[i]["answer_3"].Value;
				QuestFromJson.QuestionAns4 = Q[i]["answer_4"].Value;
				QuestFromJson.QuestionCorrectAns = Q[i]["correct_answer"].Value;
				QuestFromJson.QuestionValue = Q[i]["value"].Value;
				
				
				remoteCopyOfQuestionCollection.Question.Add( QuestFromJson );
				GlobalControl.Instance.savedQuestionCollection.Question.Add( QuestFromJson );
				
				
			}
			
			// After the loop the saved collection's list is replaced by the remote list object, so
			// both collections share one list when SaveData runs.
			GlobalControl.Instance.savedQuestionCollection.Question = remoteCopyOfQuestionCollection.Question;
			GlobalControl.Instance.SaveData();
			
			QuestionObject Pregunta = remoteCopyOfQuestionCollection.Question.Find(
				QuestionObject => QuestionObject.QuestionID == 1 );
			
		}
		else{
			// Only the error is printed. The saved catalogue and SaveData are not touched.
			print("ERROR: " + q.error);
		}
	}
	void Update(){
	}
}
