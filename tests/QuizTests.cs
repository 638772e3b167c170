// The quiz game through the Player, with the stand-in server in-process: splash, register,
// login, catalogue sync and questions.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the quiz scene through the Player harness and checks which panels are active, what the
/// texts read, and what the in-process server and data directory hold. Each test builds a fresh
/// harness from Quiz, which lays out the scene from the JSON in Scene and, unless told otherwise,
/// seeds the server with an update header, ten questions and one user. Harness commands run in
/// order, and time passes only through frames and wait, so each assertion reads the state left by
/// the last command. Shown and Text read the live scene, while SavedCatalogue reads the saved game
/// data back through GlobalControl.
/// </summary>
public class QuizTests
{
	/// <summary>
	/// Builds a scene object whose only component is a Text.
	/// </summary>
	static string T (string name) { return "{\"name\": \"" + name + "\", \"components\": [{\"type\": \"Text\"}]}"; }
	/// <summary>
	/// Nests the given children under a named object, so Text can later reach them as
	/// "Panel/Child".
	/// </summary>
	static string Panel (string name, params string[] children) { return "{\"name\": \"" + name + "\", \"children\": [" + string.Join (", ", children) + "]}"; }

	static readonly string Scene = "[" + string.Join (", ",
		"{\"name\": \"GC\", \"components\": [{\"type\": \"GlobalControl\"}]}",
		Panel ("Splash"), Panel ("CatSel"), Panel ("CatSelSTN"), Panel ("Grass"),
		Panel ("Login", T ("User"), T ("Pass"), T ("Msg")),
		Panel ("Register", T ("Name"), T ("Username"), T ("Pass"), T ("Conf"), T ("Email"), T ("Msg")),
		Panel ("MainMenu", T ("User")),
		Panel ("QHolder", Panel ("H"), Panel ("M"), Panel ("E"), Panel ("A"), Panel ("I"), T ("Cat"), T ("Q"), T ("A1"), T ("A2"), T ("A3"), T ("A4")),
		Panel ("Correct", T ("Points"), T ("Next")), Panel ("Incorrect", T ("Next")),
		@"{""name"": ""UI"", ""components"": [
			{""type"": ""Splash"", ""GOSplashsCO"": ""@Splash"", ""GOLoginCO"": ""@Login"", ""GORegisterCO"": ""@Register"", ""GOMainMenuCO"": ""@MainMenu"",
				""GOCategorySelectionCO"": ""@CatSel"", ""GOCategorySelectionSTN"": ""@CatSelSTN"", ""GOQuestionHolderCO"": ""@QHolder"", ""GOGreenGrassBGCO"": ""@Grass"",
				""GOCorrectAnswer"": ""@Correct"", ""GOIncorrectAnswer"": ""@Incorrect"", ""userName"": ""@MainMenu/User""},
			{""type"": ""HomeLoginAndReg"", ""GOSplashCO"": ""@Splash"", ""GOLoginCO"": ""@Login"", ""GORegisterCO"": ""@Register"", ""GOMainMenuCO"": ""@MainMenu"",
				""GOCategorySelectionCO"": ""@CatSel"", ""GOGreenGrassBGCO"": ""@Grass"", ""GOQuestionHolderCO"": ""@QHolder"", ""GOCorrectAnswer"": ""@Correct"",
				""GOIncorrectAnswer"": ""@Incorrect"", ""messageText"": ""@Register/Msg"", ""messageTextLogin"": ""@Login/Msg"", ""LoginUsernameText"": ""@Login/User"",
				""LoginPasswordText"": ""@Login/Pass"", ""regNameText"": ""@Register/Name"", ""regUsernameText"": ""@Register/Username"", ""regPassText"": ""@Register/Pass"",
				""regConfPassText"": ""@Register/Conf"", ""regEmailText"": ""@Register/Email"", ""mainMenuUsername"": ""@MainMenu/User""},
			{""type"": ""MainMenuActions"", ""GO_MainMenu_CO"": ""@MainMenu"", ""GO_CatSel_CO"": ""@CatSel""}]}",
		@"{""name"": ""Quiz"", ""components"": [{""type"": ""Questions"", ""IMG_PlecaQHolder_H"": ""@QHolder/H"", ""IMG_PlecaQHolder_M"": ""@QHolder/M"",
			""IMG_PlecaQHolder_E"": ""@QHolder/E"", ""IMG_PlecaQHolder_A"": ""@QHolder/A"", ""IMG_PlecaQHolder_I"": ""@QHolder/I"", ""TXT_Cat_Indicator"": ""@QHolder/Cat"",
			""TXT_Question"": ""@QHolder/Q"", ""TXT_Ans1"": ""@QHolder/A1"", ""TXT_Ans2"": ""@QHolder/A2"", ""TXT_Ans3"": ""@QHolder/A3"", ""TXT_Ans4"": ""@QHolder/A4"",
			""GOCorrectAnswerCO"": ""@Correct"", ""GOQuestionHolderCO"": ""@QHolder"", ""GOIncorrectAnswerCO"": ""@Incorrect"", ""GOCategorySelectionCO"": ""@CatSel"",
			""GOCategorySelectionCOSTN"": ""@CatSelSTN"", ""TXT_EarnedPoints"": ""@Correct/Points"", ""TXT_BTN_Correct_Next"": ""@Correct/Next"",
			""TXT_BTN_Incorrect_Next"": ""@Incorrect/Next""}]}") + "]";

	/// <summary>The quiz scene with the server: two cards with a question in each category H M E A I (ids 1..10),
	/// question n of a card answered by R((n-1)%4+1) and worth x n; one user ana.</summary>
	static Harness Quiz (bool server = true)
	{
		Harness h = new Harness (Scene);
		// Without the server the scene still runs, which lets the login test reach its error path.
		if (!server) return h;
		h.WithServer ();
		// The header's update_id 7 is what SavedCatalogue reports before the colon once the
		// catalogue is saved.
		h.ServerFile ("update.json", "{\"update_id\": 7, \"update_date\": \"2016-05-01\"}");
		StringBuilder q = new StringBuilder ("[");
		// Each id maps to n = (id-1)%5, card (id-1)/5+1, category "HMEAI"[n], correct answer
		// R(n%4+1) and value x(n+1). For id 8, n is 2, giving card 2, category E, answer R3 and
		// value x3, which is why choosing E expects Q3 or Q8 and answer 3 scores 3.
		for (int id = 1; id <= 10; id++) {
			int n = (id - 1) % 5;
			q.Append (id > 1 ? "," : "").Append ("{\"id\": " + id + ", \"card\": " + ((id - 1) / 5 + 1) + ", \"category\": \"" + "HMEAI" [n] + "\", \"question\": \"Q" + id
				+ "\", \"answer_1\": \"a1\", \"answer_2\": \"a2\", \"answer_3\": \"a3\", \"answer_4\": \"a4\", \"correct_answer\": \"R" + (n % 4 + 1) + "\", \"value\": \"x" + (n + 1) + "\"}");
		}
		h.ServerFile ("questions.json", q.Append ("]").ToString ());
		// The login test types this user's username and password, and the register test reads this
		// file to see whether a new user was written.
		h.ServerFile ("users.json", "[{\"name\": \"Ana\", \"username\": \"ana\", \"email\": \"ana@mail.test\", \"password\": \"pw1\"}]");
		return h;
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this is true only when the object and all
	/// its parents are active.
	/// </summary>
	static bool Shown (string path) { return GameObject.Find (path) != null; }
	/// <summary>
	/// Reaches inactive objects too, so a hidden panel's text can still be read. It splits the path
	/// at the first slash, finds the root by name among Engine.Roots and searches for the rest
	/// under it. An unknown root gives null, and a missing child throws.
	/// </summary>
	static string Text (string path)
	{
		string[] parts = path.Split (new[] { '/' }, 2);
		foreach (GameObject r in Engine.Roots ())
			if (r.name == parts [0]) return r.transform.Find (parts [1]).GetComponent<Text> ().text;
		return null;
	}
	static string SavedCatalogue (Harness h)
	{
		// Returns "none" while no binary catalogue has been written, so the first sync can be
		// checked both before and after saving.
		if (!File.Exists (Path.Combine (h.DataDir, "GameData", "questions.binary"))) return "none";
		// LoadData replaces GlobalControl's in-memory copies with what was saved, so this helper
		// changes the game state that later steps read. The result is "id:count", e.g. "7:10" for
		// update 7 with ten questions.
		GlobalControl.Instance.LoadData ();
		return GlobalControl.Instance.LocalCopyOfData.UpdateID + ":" + GlobalControl.Instance.localCopyOfQuestionCollection.Question.Count;
	}

	[Fact]
	public void SplashGivesWayToLoginAfterFiveSecondsOrOpensTheMenuAtOnceWhenLoggedIn ()
	{
		using (Harness h = Quiz ()) {
			// The splash is still up just under five seconds and has given way to login just over
			// it.
			h.Run ("wait 4.9");
			Assert.True (Shown ("Splash") && !Shown ("Login"));
			h.Run ("wait 0.2");
			Assert.True (Shown ("Login") && !Shown ("Splash"));
		}
		foreach (int action in new[] { 0, 1 })
			using (Harness h = Quiz ()) {
				// The player data and returning action are set after loading but before the first
				// frame, so the splash sees them on that frame: action 0 opens the main menu, 1
				// opens the question holder, and neither shows the splash or login.
				h.Load ();
				GlobalControl.Instance.savedPlayerData = new PlayerData { Username = "ana", AmILogedIn = true };
				GlobalControl.Instance.returning_action = action;
				h.Run ("frames 1");
				Assert.False (Shown ("Splash") || Shown ("Login"));
				Assert.Equal (action == 0, Shown ("MainMenu"));
				Assert.Equal (action == 1, Shown ("QHolder"));
				Assert.Equal ("ana", GameObject.Find ("UI").GetComponent<Splash> ().userName.text);
			}
	}

	[Fact]
	public void RegisterChecksItsFieldsThenCreatesTheUserOrReportsARepeat ()
	{
		using (Harness h = Quiz ()) {
			// Register can only be reached once the splash's five seconds have passed.
			h.Run ("wait 5.1", "call UI HomeLoginAndReg ShowReg");
			Assert.True (Shown ("Register") && !Shown ("Login"));
			// A mismatched password and confirmation is rejected first.
			h.Run ("set Register/Name Text text Bea Ruiz", "set Register/Username Text text bea", "set Register/Pass Text text s3", "set Register/Conf Text text s4",
				"set Register/Email Text text bea@mail.test", "call UI HomeLoginAndReg Register", "frames 2");
			Assert.Equal ("Tus contraseñas no coinciden.", Text ("Register/Msg"));
			// Emptying one field gives the fill-all-fields message, and the server's user list
			// still lacks the new username, so failed checks write nothing.
			h.Run ("set Register/Conf Text text s3", "set Register/Email Text text \"\"", "call UI HomeLoginAndReg Register", "frames 2");
			Assert.Equal ("Please complete all fields.", Text ("Register/Msg"));
			Assert.DoesNotContain ("bea", File.ReadAllText (Path.Combine (h.ServerDir, "users.json")));
			// With every field valid the user is created. Three seconds later the menu opens with
			// the new user logged in and shown.
			h.Run ("set Register/Email Text text bea@mail.test", "call UI HomeLoginAndReg Register", "frames 2");
			Assert.Equal ("Usuario creado correctamente.", Text ("Register/Msg"));
			h.Run ("wait 3.1");
			Assert.True (Shown ("MainMenu") && !Shown ("Register"));
			Assert.True (GlobalControl.Instance.savedPlayerData.AmILogedIn);
			Assert.Equal ("bea bea", Text ("MainMenu/User") + " " + GlobalControl.Instance.savedPlayerData.Username);
			Assert.Contains ("bea@mail.test", File.ReadAllText (Path.Combine (h.ServerDir, "users.json")));
			// The same username with a different email is still reported as already registered, so
			// the check matches on username and not only on email.
			h.Run ("call UI HomeLoginAndReg ShowReg", "set Register/Email Text text other@mail.test", "call UI HomeLoginAndReg Register", "frames 2");
			Assert.Equal ("Ya está registrado, prueba con otro correo o usuario.", Text ("Register/Msg"));
			h.Run ("call UI HomeLoginAndReg CancelReg");
			Assert.True (Shown ("Login") && !Shown ("Register"));
		}
	}

	[Fact]
	public void LoginAcceptsTheRightPasswordRefusesOthersAndLogOutClearsThePlayer ()
	{
		using (Harness h = Quiz ()) {
			// With only the user field filled, ManualLogIn reports missing information at once,
			// with no frames run and no server request.
			h.Run ("wait 5.1", "set Login/User Text text ana@mail.test", "call UI HomeLoginAndReg ManualLogIn");
			Assert.Equal ("Por favor, completa la información", Text ("Login/Msg"));
			// A wrong password shows the server's reply with a "RES: " prefix after two frames.
			h.Run ("set Login/Pass Text text nope", "call UI HomeLoginAndReg ManualLogIn", "frames 2");
			Assert.Equal ("RES: login-fail", Text ("Login/Msg"));
			// The user field still holds the email, so logging in by email succeeds and the menu
			// shows the account's username.
			h.Run ("set Login/Pass Text text pw1", "call UI HomeLoginAndReg ManualLogIn", "frames 2");
			Assert.True (Shown ("MainMenu") && GlobalControl.Instance.savedPlayerData.AmILogedIn);
			Assert.Equal ("ana", Text ("MainMenu/User"));
			// LogOut returns to login and empties both the menu's user text and the saved
			// username.
			h.Run ("call UI HomeLoginAndReg LogOut");
			Assert.True (Shown ("Login") && !Shown ("MainMenu") && !GlobalControl.Instance.savedPlayerData.AmILogedIn);
			Assert.Equal ("", Text ("MainMenu/User") + GlobalControl.Instance.savedPlayerData.Username);
		}
		// With no server the request fails: the message starts with "ERROR: " and the menu stays
		// hidden.
		using (Harness h = Quiz (server: false)) {
			h.Run ("wait 5.1", "set Login/User Text text ana", "set Login/Pass Text text pw1", "call UI HomeLoginAndReg ManualLogIn", "frames 2");
			Assert.StartsWith ("ERROR: ", Text ("Login/Msg"));
			Assert.False (Shown ("MainMenu"));
		}
	}

	[Fact]
	public void CatalogueIsSavedOnceDownloadedKeptWhileCurrentAndDownloadedAgainWhenChanged ()
	{
		using (Harness h = Quiz ()) {
			// Two frames fetch the header and find no local data. The catalogue is saved only on
			// the third frame, once the questions have arrived.
			string log = h.Run ("frames 2");
			Assert.Contains ("No existe informacion local", log);
			Assert.Equal ("none", SavedCatalogue (h)); // the header alone is not saved
			h.Run ("frames 1");
			Assert.Equal ("7:10", SavedCatalogue (h));

			// Reloading while the saved catalogue is current reads the questions from disk (Q2
			// appears in the log), saves nothing again and marks the data up to date.
			h.Load ();
			log = h.Run ("frames 3");
			Assert.Contains ("Q2", log);
			Assert.DoesNotContain ("guardamos", log);
			Assert.True (GlobalControl.Instance.isgamedatauptodate);

			// a saved header whose questions are missing downloads them again and keeps the header
			GlobalControl.Instance.savedQuestionData = GlobalControl.Instance.LocalCopyOfData;
			GlobalControl.Instance.savedQuestionCollection = new QuestionDataCollection { Question = new List<QuestionObject> () };
			// SaveData writes the saved header and collection, leaving update 7 with an empty
			// question list on disk.
			GlobalControl.Instance.SaveData ();
			h.Load ();
			// The question-count mismatch triggers a download, which restores all ten questions.
			Assert.Contains ("No coincide", h.Run ("frames 3"));
			Assert.Equal ("7:10", SavedCatalogue (h));

			// Raising the server's update_id to 8 makes the next load download and save again.
			h.ServerFile ("update.json", "{\"update_id\": 8, \"update_date\": \"2016-05-01\"}");
			h.Load ();
			Assert.Contains ("Hay una actualizaci'on", h.Run ("frames 3"));
			Assert.Equal ("8:10", SavedCatalogue (h));
		}
	}

	[Fact]
	public void QuestionsShowTheChosenCategoryAndScoreTheAnswer ()
	{
		using (Harness h = Quiz ()) {
			// Three frames let the sync finish before game type 2 and category 3 (E) are chosen.
			// Only the E strip shows, and category selection is hidden.
			h.Run ("frames 3", "call UI MainMenuActions GameTypeSelection 2", "call Quiz Questions viewQuestionType 3");
			Assert.True (Shown ("QHolder/E") && !Shown ("QHolder/H") && !Shown ("CatSel"));
			// Either card's E question may be picked, hence Q3 or Q8.
			Assert.Matches ("^E Q[38] a1 a2 a3 a4$", string.Join (" ", Text ("QHolder/Cat"), Text ("QHolder/Q"), Text ("QHolder/A1"), Text ("QHolder/A2"), Text ("QHolder/A3"), Text ("QHolder/A4")));
			// Answer 3 is correct for E and earns 3, and in this game type the next button leads
			// to the next question.
			h.Run ("call Quiz Questions BotonDeRespuesta 3");
			Assert.True (Shown ("Correct") && !Shown ("Incorrect"));
			Assert.Equal ("3 SIGUIENTE PREGUNTA", Text ("Correct/Points") + " " + Text ("Correct/Next"));
			h.Run ("call Quiz Questions buttonSiguiente");
			Assert.True (Shown ("CatSel") && !Shown ("QHolder") && !Shown ("Correct"));
			// Category 5 is I, whose answer is R1, so answer 2 is wrong. The points text is still
			// set to the question's value, even though the correct panel stays hidden.
			h.Run ("call Quiz Questions viewQuestionType 5", "call Quiz Questions BotonDeRespuesta 2");
			Assert.True (Shown ("QHolder/I") && Shown ("Incorrect") && !Shown ("Correct"));
			Assert.Equal ("5", Text ("Correct/Points"));
			// A sixth category opens the alternative selection panel.
			h.Run ("call Quiz Questions viewQuestionType 6");
			Assert.True (Shown ("CatSelSTN"));

			// BackToHome resets the game type to 0 and reloads the scene, which starts again at
			// the splash.
			h.Run ("call Quiz Questions BackToHome", "frames 2");
			Assert.Equal (0, GlobalControl.Instance.gametype);
			Assert.True (Application.loadedLevelName == "Test" && Shown ("Splash") && !Shown ("QHolder"));

			// In game type 1 the category comes from throwedCat, so the reload shows an A question
			// without calling viewQuestionType. Answer 4 is correct and worth 4, and the next
			// buttons lead to the next throw.
			GlobalControl.Instance.gametype = 1;
			GlobalControl.Instance.throwedCat = 4;
			h.Run ("load Test", "frames 1", "call Quiz Questions BotonDeRespuesta 4");
			Assert.True (Shown ("QHolder/A") && Shown ("Correct"));
			Assert.Equal ("A 4 SIGUIENTE TIRO", Text ("QHolder/Cat") + " " + Text ("Correct/Points") + " " + Text ("Incorrect/Next"));
			// In this game type the next button loads LanzaDado instead of returning to category
			// selection.
			h.Run ("call Quiz Questions buttonSiguiente", "frames 1");
			Assert.Equal ("LanzaDado", Application.loadedLevelName);
		}
	}
}
