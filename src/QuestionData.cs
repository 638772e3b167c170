/*
 * Serializable data shapes for the question catalogue. QuestionUpdateData holds update metadata:
 * id, date, question count and card count. QuestionObject is one question with its card, category,
 * value, text, up to five answers and correct-answer code. QuestionDataCollection wraps a list of
 * them, and CurrentQuestion keeps the active question's ID, value and correct answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestionUpdateData {

	public  int UpdateID;
	public  string UpdateDate;
	public  int CurrentQuestions;
	public  int CurrentCards;
	
}

[System.Serializable]
public class QuestionObject {
	
	public int QuestionID;
	public int QuestionCard;
	public string QuestionCat;
	public string QuestionValue;
	public string QuestionQuestion;
	public string QuestionAns1;
	public string QuestionAns2;
	public string QuestionAns3;
	public string QuestionAns4;
	public string QuestionAns5;
	public string QuestionCorrectAns;
	
}

[System.Serializable]
public class QuestionDataCollection {
	
	public List<QuestionObject> Question;
	
}


[System.Serializable]
public class CurrentQuestion {

	public  int QuestionID;
	public string QuestionValue ;
	public  string QuestionCorrectAns;
}
