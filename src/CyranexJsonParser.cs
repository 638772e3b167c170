/*
 * Turns a JSON string into a list of Aumentado records, one per element of the root "Eventos"
 * array, using MiniJSON. The root "Cuenta" and "Publicacion" values are copied into every record.
 * Position, scale and rotation arrive as semicolon-separated strings that GetVector turns into
 * Vector3 values. The asset name is read from the second element of the highest-numbered
 * "archivos" list present.
 */
using UnityEngine;
using System.Collections.Generic;


public class CyranexJsonParser {
	
	List<Aumentado> objetos;
	
	public CyranexJsonParser()
	{
		
	}
	
	public List<Aumentado> ParseString(string val)
	{
		// A new list is built on every call, so lists returned earlier are not changed by later
		// calls; the field holds only the most recent one.
		objetos = new List<Aumentado>();
		var dict = MiniJSON.Json.Deserialize(val) as Dictionary<string, object>;
		
		Debug.Log ("************************************************");
		Debug.Log (val);
		Debug.Log ("************************************************");

		// The root must be a JSON object with the keys Eventos, Cuenta and Publicacion. A missing
		// key throws, while an Eventos value of null leads to the branch that returns the empty
		// list.
		List<object> listOfEventos =(List<object>) dict ["Eventos"];
		
		Debug.Log("deserialized: " + dict.GetType());
		
		string cuenta = (string) dict ["Cuenta"];
		string publicacion = (string) dict ["Publicacion"];
		
		Aumentado aumentado;
		
		if (listOfEventos == null) {
			Debug.Log("dict['Eventos'] es nulo");
				}else
		{
			Debug.Log("dict['Eventos'] no es nulo");
		
			foreach(object o in listOfEventos)
			{
				aumentado = new Aumentado();
				var entry = o as Dictionary<string, object>;

				// Each entry must hold Tipo, Pos, Sca, Rot, version and urlbase as JSON strings. A
				// missing key, or a value of another type, throws and ends the whole parse.
				aumentado.tipoAsset = (string) entry ["Tipo"];
				Debug.Log ("tipo :" + (string) entry ["Tipo"]);
				
				aumentado.cuenta = cuenta;
				Debug.Log ("cuenta : " + cuenta);

				aumentado.publicacion = publicacion;

				aumentado.pos = GetVector ((string) entry ["Pos"]);
				Debug.Log ("Pos :" + (string) entry ["Pos"]);

				aumentado.sca = GetVector ((string) entry ["Sca"]);
				Debug.Log ("Sca :" + (string) entry ["Sca"]);

				aumentado.rot = GetVector ((string) entry ["Rot"]);
				Debug.Log ("Rot :" + (string) entry ["Rot"]);

				aumentado.version = (string) entry ["version"];
				Debug.Log ("version :" + (string) entry ["version"]);

				aumentado.url = (string) entry["urlbase"];
				Debug.Log ("url :" + (string) entry ["urlbase"]);

				if(entry.ContainsKey("AppVersion")){
					// AppVersion must be a string of digits; for example "2" gives 2.
					aumentado.appVersion = int.Parse((string) entry ["AppVersion"]);
					Debug.Log ("AppVersion :" + (string) entry ["AppVersion"]);
				}else{
					//Si no contiene el valor la version de la app es la 1
					aumentado.appVersion = 1;
					Debug.Log ("AppVersion Legacy:" + aumentado.appVersion);
				}

				// Only the first key found, in the order archivos4, archivos3, archivos2,
				// archivos, is read. From its list only the second element's Android value is
				// used. With none of these keys, nombreObj keeps its default.
				if (entry.ContainsKey("archivos4"))
				{

					var archivos = (List<object>) entry["archivos4"];
					var arch1 = archivos[1] as Dictionary<string, object>;
					aumentado.nombreObj = (string) arch1["Android"];
					Debug.Log("Nombre: " + aumentado.nombreObj);
                    
				}else if (entry.ContainsKey("archivos3"))
				{
					var archivos = (List<object>) entry["archivos3"];
					var arch1 = archivos[1] as Dictionary<string, object>;
					aumentado.nombreObj = (string) arch1["Android"];
					Debug.Log("file " + (string) arch1["Android"]);
					
				}else if (entry.ContainsKey("archivos2"))
				{
					var archivos = (List<object>) entry["archivos2"];
					var arch1 = archivos[1] as Dictionary<string, object>;
					aumentado.nombreObj = (string) arch1["Android"];
					Debug.Log("file " + (string) arch1["Android"]);
					
				}else if (entry.ContainsKey("archivos"))
				{
					var archivos = (List<object>) entry["archivos"];
					var arch1 = archivos[1] as Dictionary<string, object>;
					aumentado.nombreObj = (string) arch1["Android"];
					Debug.Log("file " + (string) arch1["Android"]);
				}
				
				objetos.Add (aumentado);
			}
		}
		
		return objetos;
	}
	
	/// <summary>
	/// Expects "x;y;z", for example "0;1.5;-2" gives (0, 1.5, -2). Any other count of parts gives
	/// Vector3.zero; non-numeric parts throw. The parts take a decimal point whatever the device's
	/// locale.
	/// </summary>
	Vector3 GetVector(string strVector)
	{
		Vector3 VecTem;
		// Empty parts are kept. So "" gives one part and returns zero, while "1;2;" gives three
		// parts and the empty third one throws in float.Parse.
		string[] spVector = strVector.Split(';');
		if(spVector.Length != 3 ){
			Debug.Log("-- El vector no tiene 3 elementos");
			return Vector3.zero;
		}
		
		VecTem.x = float.Parse ( spVector[0], System.Globalization.CultureInfo.InvariantCulture);
		VecTem.y = float.Parse ( spVector[1], System.Globalization.CultureInfo.InvariantCulture);
		VecTem.z = float.Parse ( spVector[2], System.Globalization.CultureInfo.InvariantCulture);
		
		return VecTem;
	}
	
	
	
}
