/*
 * Serializable record of a player's Username, float Userid, LoginType and AmILogedIn flag.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class PlayerData {

	public string Username;
	public float Userid;
	public string LoginType;
	public bool AmILogedIn;

}
