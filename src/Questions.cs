/*
 * Shows one question card from a category and judges the chosen answer, using
 * GlobalControl.Instance as its shared state. viewQuestionType draws a random card number, lights
 * that category's strip, finds the matching question and copies its ID, value and correct-answer
 * code into PreguntaActiva. BotonDeRespuesta reads PreguntaActiva, so it gives a meaningful result
 * only after viewQuestionType has loaded a question. It then shows the correct or incorrect panel
 * and the points text. gametype decides what happens next: 1 returns to the "LanzaDado" scene,
 * while 2 stays in the scene and reopens category selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class Questions : MonoBehaviour {

	/// <summary>
	/// One strip per category type 1–5. viewQuestionType hides all five through EscondeLasPlecas
	/// before enabling one.
	/// </summary>
	public GameObject IMG_PlecaQHolder_H;
	public GameObject IMG_PlecaQHolder_M;
	public GameObject IMG_PlecaQHolder_E;
	public GameObject IMG_PlecaQHolder_A;
	public GameObject IMG_PlecaQHolder_I;
	public Text TXT_Cat_Indicator;
	public Text TXT_Question;
	public Text TXT_Ans1;
	public Text TXT_Ans2;
	public Text TXT_Ans3;
	public Text TXT_Ans4;
	public GameObject GOCorrectAnswerCO;
	public GameObject GOQuestionHolderCO;
	public GameObject GOIncorrectAnswerCO;
	public GameObject GOCategorySelectionCO;
	public GameObject GOCategorySelectionCOSTN;
	public Text TXT_EarnedPoints;
	public Text TXT_BTN_Correct_Next;
	public Text TXT_BTN_Incorrect_Next;

	void Start () {

		// In gametype 1 a question for GlobalControl's throwedCat is shown at once. In gametype 2
		// nothing is shown at start.
		if(GlobalControl.Instance.gametype == 1)
		{

			EscondeLasPlecas();
			viewQuestionType( GlobalControl.Instance.throwedCat );
		}
		else if (GlobalControl.Instance.gametype == 2)
		{

		}

	}



	public void viewQuestionType( int QuestionType )
	{
		// gametype 2 closes GOCategorySelectionCO, and every other gametype closes
		// GOCategorySelectionCOSTN.
		if(GlobalControl.Instance.gametype == 2)
		{
			EscondeLasPlecas();
			GOQuestionHolderCO.SetActive(true);
			GOCategorySelectionCO.SetActive(false);
		}
		else
		{
			EscondeLasPlecas();
			GOQuestionHolderCO.SetActive(true);
			GOCategorySelectionCOSTN.SetActive(false);
		}


		Debug.Log(GlobalControl.Instance.LocalCopyOfData.CurrentCards);
		// The upper bound is exclusive, so with CurrentCards 50 the card is 1 to 50.
		int preg_rand = Random.Range(1,GlobalControl.Instance.LocalCopyOfData.CurrentCards + 1);
		Debug.Log("Tarjeta Random:");		
		Debug.Log(preg_rand);

		// Type 6 only reopens GOCategorySelectionCOSTN. No lookup runs, so the card drawn above
		// goes unused and PreguntaActiva keeps the previous question.
		if(QuestionType == 6)
		{
			GOCategorySelectionCOSTN.SetActive(true);
		}
		else
		{			
			// There is no default case. A type outside 1–6 lights no strip and leaves the
			// indicator's old text, which the lookup below then uses as the category.
			switch(QuestionType)
			{
			case 1:
				IMG_PlecaQHolder_H.SetActive(true);
				TXT_Cat_Indicator.text = "H";
				break;
			case 2:
				IMG_PlecaQHolder_M.SetActive(true);
				TXT_Cat_Indicator.text = "M";
				break;
			case 3:
				IMG_PlecaQHolder_E.SetActive(true);
				TXT_Cat_Indicator.text = "E";
				break;
			case 4:
				IMG_PlecaQHolder_A.SetActive(true);
				TXT_Cat_Indicator.text = "A";
				break;
			case 5:
				IMG_PlecaQHolder_I.SetActive(true);
				TXT_Cat_Indicator.text = "I";
				break;
			}




			// The category is matched against the indicator text just set, so QuestionCat must
			// equal it exactly, including case. For example, type 3 with card 17 finds the
			// question whose QuestionCard is 17 and QuestionCat is "E".
			QuestionObject Pregunta = GlobalControl.Instance.localCopyOfQuestionCollection.Question.Find(
				QuestionObject => QuestionObject.QuestionCard == preg_rand && 
				QuestionObject.QuestionCat == TXT_Cat_Indicator.text );

			TXT_Question.text = Pregunta.QuestionQuestion;
			Debug.Log("La pregunta es:");		
			Debug.Log(Pregunta.QuestionQuestion);
			
			TXT_Ans1.text = Pregunta.QuestionAns1;
			TXT_Ans2.text = Pregunta.QuestionAns2;
			TXT_Ans3.text = Pregunta.QuestionAns3;
			TXT_Ans4.text = Pregunta.QuestionAns4;
			
			// BotonDeRespuesta reads these three values, so they must be set before an answer
			// button is pressed.
			GlobalControl.Instance.PreguntaActiva.QuestionID = Pregunta.QuestionID;
			GlobalControl.Instance.PreguntaActiva.QuestionValue = Pregunta.QuestionValue;
			GlobalControl.Instance.PreguntaActiva.QuestionCorrectAns = Pregunta.QuestionCorrectAns;
		}



	}


	/// <summary>
	/// repuestaRecibida 1–4 is compared with the codes "R1" to "R4". For example, button 2 with
	/// QuestionCorrectAns "R2" shows the correct panel. Any other number shows neither panel.
	/// </summary>
	public void BotonDeRespuesta(int repuestaRecibida)
	{
		switch( repuestaRecibida )
		{
			case 1: 
				if( GlobalControl.Instance.PreguntaActiva.QuestionCorrectAns == "R1" )
				{
					GOCorrectAnswerCO.SetActive(true);
				}
				else
				{
					GOIncorrectAnswerCO.SetActive(true);
				}
				break;
			case 2: 
				if( GlobalControl.Instance.PreguntaActiva.QuestionCorrectAns == "R2" )
				{
					GOCorrectAnswerCO.SetActive(true);
				}
				else
				{
					GOIncorrectAnswerCO.SetActive(true);
				}
				break;
			case 3: 
				if( GlobalControl.Instance.PreguntaActiva.QuestionCorrectAns == "R3" )
				{
					GOCorrectAnswerCO.SetActive(true);
				}
				else
				{
					GOIncorrectAnswerCO.SetActive(true);
				}
				break;
			case 4: 
				if( GlobalControl.Instance.PreguntaActiva.QuestionCorrectAns == "R4" )
				{
					GOCorrectAnswerCO.SetActive(true);
				}
				else
				{
					GOIncorrectAnswerCO.SetActive(true);
				}
				break;
		}

		Debug.Log(GlobalControl.Instance.PreguntaActiva.QuestionValue);

		// Value "x1" to "x5" becomes the text "1" to "5", so "x3" gives "3". Any other value
		// leaves the previous text. Only the label is set here; no score is added.
		switch(GlobalControl.Instance.PreguntaActiva.QuestionValue){
		case "x1":
			TXT_EarnedPoints.text = "1";
			break;
		case "x2":
			TXT_EarnedPoints.text = "2";
			break;
		case "x3":
			TXT_EarnedPoints.text = "3";
			break;
		case "x4":
			TXT_EarnedPoints.text = "4";
			break;
		case "x5":
			TXT_EarnedPoints.text = "5";
			break;
		}

		if(GlobalControl.Instance.gametype == 1)
		{
			TXT_BTN_Correct_Next.text = "SIGUIENTE TIRO";
			TXT_BTN_Incorrect_Next.text = "SIGUIENTE TIRO";
		}
		else if (GlobalControl.Instance.gametype == 2)
		{
			TXT_BTN_Correct_Next.text = "SIGUIENTE PREGUNTA";
			TXT_BTN_Incorrect_Next.text = "SIGUIENTE PREGUNTA";
		}
		
	}


	public void EscondeLasPlecas()
	{
		IMG_PlecaQHolder_H.SetActive(false);
		IMG_PlecaQHolder_M.SetActive(false);
		IMG_PlecaQHolder_E.SetActive(false);
		IMG_PlecaQHolder_A.SetActive(false);
		IMG_PlecaQHolder_I.SetActive(false);
	}


	public void buttonSiguiente()
	{
		// gametype 1 leaves for the "LanzaDado" scene. gametype 2 stays in the scene, closes both
		// result panels and the question holder, and shows category selection again.
		if(GlobalControl.Instance.gametype == 1)
		{
			GOCategorySelectionCOSTN.SetActive(false);
			Application.LoadLevel("LanzaDado");
		}
		else if (GlobalControl.Instance.gametype == 2)
		{
			GOCorrectAnswerCO.SetActive(false);
			GOIncorrectAnswerCO.SetActive(false);
			GOQuestionHolderCO.SetActive(false);
			GOCategorySelectionCO.SetActive(true);
		}
	}

	/// <summary>
	/// Zeroes gametype, returning_action and throwedCat, then reloads the current scene by index.
	/// returning_action 0 is the value Splash.InitialChecks maps to the main menu.
	/// </summary>
	public void BackToHome()
	{

		Debug.Log ("Volviendo al Home");
		GlobalControl.Instance.gametype = 0;
		GlobalControl.Instance.returning_action = 0;
		GlobalControl.Instance.throwedCat = 0;

		Application.LoadLevel (Application.loadedLevel);
	}
}
