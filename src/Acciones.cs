/*
 * Holds an action id with one integer, string and float parameter.
 */
using UnityEngine;

public class Acciones : MonoBehaviour
{

	int idAccion;
	int intParam;
	string strParam;
	float fltParam;

}
