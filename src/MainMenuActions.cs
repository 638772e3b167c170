/*
 * Main-menu button handlers: GameTypeSelection stores game mode 1–4 in GlobalControl, then loads a
 * scene or, for mode 2, swaps to the category panel.
 */
using UnityEngine;

public class MainMenuActions : MonoBehaviour
{	
	public GameObject GO_MainMenu_CO;
	public GameObject GO_CatSel_CO;

	public void ChangeScene (string SceneName)
	{
		Application.LoadLevel (SceneName);
	}

	public void GameTypeSelection (int gametype)
	{
		// Any other value does nothing and leaves the previous gametype in place.
		switch (gametype){

		case 1:
			GlobalControl.Instance.gametype = 1;
			ChangeScene ("LanzaDado");
			break;
		case 2:
			GlobalControl.Instance.gametype = 2;
			GO_CatSel_CO.SetActive(true);
			GO_MainMenu_CO.SetActive(false);
			

			break;
		case 3:
			GlobalControl.Instance.gametype = 3;
			ChangeScene ("LanzaDado");
			break;
		case 4:
			GlobalControl.Instance.gametype = 4;
			ChangeScene ("RALoader");
			break;

		}
	}

	public void ChangeGameObject()
	{
	}
}
