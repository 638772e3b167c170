/*
 * Keeps a local SQLite database of overlays, markers, accounts, publications and the augmented
 * records that link them, plus a table of saved images. On Awake a coroutine copies the database
 * from StreamingAssets to persistentDataPath when the copy there is missing or empty. After one
 * more frame it purges non-favourite records older than 45 days and asks cManager to delete the
 * overlay files they named. Each public method opens the shared db connection on filename, runs
 * statements with SQLiteQuery (Step, then Release), and closes it before returning.
 * InsertNewAumentado combines the find-or-insert helpers and then writes one Aumentado row that
 * holds the collected IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;



public class ControlDBV2 : MonoBehaviour {
	
	/// <summary>
	/// File name looked up both in StreamingAssets, as the source of the copy, and in
	/// persistentDataPath, where every query runs.
	/// </summary>
	public string dbName;
	/// <summary>
	/// Receives the names of overlay files to delete after the startup purge. When it is null the
	/// purge still runs, but no files are removed.
	/// </summary>
	public ContetsManager cManager;
	/// <summary>
	/// Marker name that SetToFavorito reads. No method in this class assigns it, so it must be set
	/// from outside.
	/// </summary>
	public string marcador;
	
	/// <summary>
	/// One connection object shared by every method. Each method opens it on filename and closes
	/// it, so a helper that another method calls leaves it closed, and the caller has to open it
	/// again.
	/// </summary>
	private SQLiteDB db;
	private bool dbActivated;
	/// <summary>
	/// Full path of the working database. It is set in ConectarBaseDatos before that coroutine's
	/// first yield.
	/// </summary>
	private string filename;
	private int datoInt;
	private string overlay;
	private string log;
	private Aumentado objAum;
	private string llave;
	private string publicacion;
	/// <summary>
	/// Gates most of the Debug.Log calls. It starts true, and Start only ever sets it to true.
	/// </summary>
	private bool DEBUG = true;
	
	void Awake()
	{
		// StartCoroutine runs the coroutine at once up to its first yield, so db and filename are
		// already set when Awake returns. The copy from StreamingAssets finishes in a later frame,
		// once the WWW request is done.
		StartCoroutine(ConectarBaseDatos());
	}
	
	// Use this for initialization
	void Start () 
	{
		if(Debug.isDebugBuild)
		{
			DEBUG = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Makes sure a usable database file exists in persistentDataPath, then runs the 45-day purge
	/// once. Progress and failures go only into the log string, and nothing here throws to the
	/// caller.
	/// </summary>
	private IEnumerator ConectarBaseDatos()
	{
		db  = new SQLiteDB();
		log = string.Empty;

		filename = Application.persistentDataPath + "/" + dbName;
		// An empty file is what a failed copy (or an Open on a missing file) leaves, so it is copied again.
		if( !System.IO.File.Exists(filename) || new FileInfo(filename).Length == 0 )
		{
			if(DEBUG)
			{
				Debug.Log("No existe " + filename);
			}
			// if it doesn't ->
			// open StreamingAssets directory and load the db ->
			byte[] bytes = null;
			// Source copy that ships with the build. WWW is used because StreamingAssets can sit
			// inside a compressed package on some platforms, where ordinary file APIs cannot read
			// it.
			string dbpath = Application.streamingAssetsPath + "/" +  dbName;
			log += "asset path is: " + dbpath;
			
			
			//WWW asks permition to persistantDataPath before copy file from streamingAssets
			WWW www = new WWW(dbpath);
			yield return www;
			bytes = www.bytes;
			// Only a non-null byte array is written. On a null result no file is created, and the
			// next launch tries the copy again.
			if(bytes != null)
			{
				try
				{
					// FileMode.Create truncates the empty file that triggered the copy, or creates
					// the file if it is missing.
					using(FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
					{
						fs.Write(bytes, 0, bytes.Length);
						log += "\nCopy database from streaminAssets to persistentDataPath: " + filename;
					}
					log += "\nDatabase created! filename: " + filename;
				}
				catch(Exception e)
				{
					log += "\nTest Fail with Exception " + e.ToString();
					log += "\n\n Did you copy RAenIDB.sqlite into StreamingAssets ?\n";
				}
			}
		}
		else
		{
			try
			{
				log += "Database already created! filename:" + filename;
			}
			catch(Exception e)
			{
				log += "\nTest Fail with Exception " + e.ToString();
				log += "\n on WebPlayer it must give an exception, it's normal.";
			}	
		}

		// Waits one more frame before the purge, so the purge is not part of the frame in which
		// the copy finished.
		yield return null;
		if(DEBUG)
		{
			Debug.Log("Empieza ListaImgBorrar");
		}

		// Files are removed through cManager only when the purge reported success and a
		// ContetsManager is assigned. Their names are read before the purge deletes the rows
		// that name them.
		List<string> imagenes = ListaImgBorrar();
		// BorraObjetosViejos reads its own lists before deleting. The file names in imagenes come
		// from the same condition, so they name exactly the overlays whose rows the purge removes.
		if(BorraObjetosViejos()&& cManager != null )
		{
			for(int i = 0 ; i < imagenes.Count;i++)
			{
				cManager.BorrarArchivoXNombre(imagenes[i]);
			}
		}
		else
		{
			if(DEBUG)
			{
				Debug.Log("--ERROR se intento borrar los archivos viejos en la base de datos");
			}

		}
	}

  	/// <summary>
  	/// Closes the given connection and appends a success note to the log passed by reference.
  	/// </summary>
  	private void Test(SQLiteDB db, ref string log)
	{
	  	db.Close();
	  	log += "\nDatabase closed!" + "\nTest succeeded!";
	}
	
	/// <summary>
	/// Returns the Version column of the last row whose Overlay equals the name, or -1 when no row
	/// matches or the query throws. InsertNewAumentado reads -1 as "the overlay is not stored yet".
	/// </summary>
	public int ExisteOverlay(string overlay)
	{
		db.Open(filename);
		
		SQLiteQuery query;
		int version = -1;
		
		
		string cmd = "SELECT * FROM Overlays WHERE Overlay ='" + EscaparSql(overlay) + "'";
		query = new SQLiteQuery(db, cmd);
		
		try{
			while(query.Step())
			{
				version =  query.GetInteger("Version");
			}
			query.Release();
			if(DEBUG)
			{
				Debug.Log("++ version del overlay es: " + version);
			}
		}
		catch(Exception e)
		{
			query.Release();
			if(DEBUG)
			{
				Debug.Log("--!!ERROR en ExisteOverlay(). El error es: " + e.ToString());
				Debug.Log("--La consulta con error es: " + cmd);
			}
            db.Close();
			return -1;
		}
        finally
        {
            db.Close();
        }
		return version;
	}
	
	/// <summary>
	/// Returns ID_Marcador of the last row with this marker name, or -1 when no row matches. A
	/// failed query also leaves -1, because the catch block does not change idMarcador.
	/// </summary>
	public int ExisteMarcador(string marcador)
	{
		db.Open(filename);
		SQLiteQuery query;
		int idMarcador = -1;
		
		string cmd = "SELECT * FROM Marcadores WHERE Marcador ='" + EscaparSql(marcador) + "'";
		query = new SQLiteQuery(db, cmd);
		try{
			while(query.Step())
			{
				idMarcador = query.GetInteger("ID_Marcador");
			}
			if(DEBUG)
			{
				Debug.Log("++ idMarcador : " + idMarcador);
			}
			query.Release();
		}
		catch(Exception e)
		{
			query.Release();
			if(DEBUG)
			{
				Debug.Log("--!!ERROR en ExisteMarcador(). El error es: " + e.ToString());
				Debug.Log("--La consulta con error es: " + cmd);
			}
            db.Close();
		}
		db.Close();
		return idMarcador;
	}
	
	/**
	 * Metodo: InsertOverlay
	 * Recibe: variable de aumentado
	 * Entrega: el ID_Overlay del registro
	 * Descripcion: recibe un objeto tipo aumentado y registra la informacion en la base de datos
	 * */
	private int InsertOverlay( Aumentado aume )
	{
		// Inserts through INSERT ... SELECT, so ID_Tipo_Overlay comes from the CTipo_Overlay row
		// whose Tipo_Overlay equals aume.tipoAsset. When no type row matches, the SELECT yields
		// nothing and no overlay row is written.
		db.Open(filename);
		int idOverlay = 0;
				
		// A missing or non-positive appVersion is stored as 2. The change is also written back
		// onto the Aumentado object that was passed in.
		if(aume.appVersion <= 0)
		{
			aume.appVersion = 2;
		}
		//Inserta el registro a la tabla Overlay
		string cmd =  "INSERT INTO Overlays (Overlay,ID_Tipo_Overlay,Version,Posicion,Rotacion,Escala,Appversion) " +
		"SELECT '" + EscaparSql(aume.nombreObj) + "' as Overlay , ID_Tipo_Overlay, " + aume.version + " as Version, " + "'"
		 	+ GetStringFromVector(aume.pos) + "' as Posicion, " + "'" 
			+ GetStringFromVector(aume.rot) + "' as Rotacion, " + "'" 
			+ GetStringFromVector(aume.sca) + "' as Escala, " + aume.appVersion + " as AppVersion " + 
		"FROM CTipo_Overlay WHERE Tipo_Overlay ='" + EscaparSql(aume.tipoAsset) + "'";  
		// This log is not gated by DEBUG, so it prints the full INSERT in every build.
		Debug.Log(cmd);
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			Debug.Log("--!!!!ERROR en funcion InsertOverlay " + e.Message);
			Debug.Log("-- La sentencia con error es: " + cmd);
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Overlay que se acaba de insertar
		cmd = "SELECT MAX(ID_Overlay) as mOverlay FROM Overlays";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idOverlay = query.GetInteger("mOverlay");
		}
		query.Release();
		if(DEBUG)
		{ 
			Debug.Log("++ Exito : " + cmd);
		}
		
		
		db.Close();
		return idOverlay;
	}
	
	/// <summary>
	/// version goes into the SQL without quotes, so it must be numeric text such as "3". Otherwise
	/// the UPDATE fails and the method returns -1. After a successful update it returns the
	/// ID_Overlay of the last row with this name, and 0 if no row has the name, because idOverlay
	/// starts at 0.
	/// </summary>
	private int UpdateOverLays(string Overlay , string version,int appVer)
	{
		db.Open(filename);
		string cmd;
		int idOverlay = 0;
		int resultado = -1;
				
		//Actualiza el registro de la tabla Overlay
		cmd = "UPDATE Overlays SET version = " + 
		version + ", AppVersion = " + appVer +
		" WHERE Overlay = '" + EscaparSql(Overlay) + "'" ;
		
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion UpdateOverlays " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Overlay actualizado
		cmd = "SELECT ID_Overlay FROM Overlays WHERE Overlay = '" + EscaparSql(Overlay) + "'";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idOverlay = query.GetInteger("ID_Overlay");
		}
		query.Release();
				
		if(idOverlay != -1)
		{
			resultado = idOverlay;
		}
		
		db.Close();
		return resultado;

	}
	
	/**
	 * Metodo:InsertCuenta
	 * recibe: cuenta
	 * devuelve: Id_cuenta
	 * Descripcion: inserta una nueva cuenta y regresa el ID de esta como resultado
	 * 
	 */
	public int InsertCuenta(string newCuenta)
	{
		// Adds an account row and returns its ID, taken as MAX(ID_Cuenta). Returns -1 when the
		// INSERT throws. The connection is closed on both paths.
		db.Open(filename);
		int cuentaId = 0;
		
		string cmd = "INSERT INTO Cuentas (Cuenta) VALUES ('" + EscaparSql(newCuenta) + "')";
		
		SQLiteQuery query;
		
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			Debug.Log("--!!!!ERROR en funcion InsertCuenta " + e.Message);
			Debug.Log("-- La sentencia con error es: " + cmd);
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Cuenta que se acaba de insertar
		cmd = "SELECT MAX(ID_Cuenta) as mCuenta FROM Cuentas";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			cuentaId = query.GetInteger("mCuenta");
		}
		query.Release();
		db.Close();
		return cuentaId;
	}
	/**
	 * Metodo: InsertPublicacion
	 * Recibe: publicacion y id de la cuenta
	 * Devuelve: id _Publicacion
	 * Descripcion: inserta una nueva publicacion a la tabla Publicaciones
	 * */
	public int InsertPublicacion(string publicacion, int id_Cuenta)
	{
		// id_Cuenta is written as a number, so InsertNewAumentado calls this only with an ID it
		// has already found or created.
		db.Open(filename);
		int publicacionID = 0;
		
		string cmd = "INSERT INTO Publicaciones (Publicacion, ID_Cuenta) VALUES ('" + EscaparSql(publicacion) + "',"
												+ id_Cuenta + ")";
		
		SQLiteQuery query;
		
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertPublicacion " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Publicacion que se acaba de insertar
		cmd = "SELECT MAX(ID_Publicacion) as mPublicacion FROM Publicaciones";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			publicacionID = query.GetInteger("mPublicacion");
		}
		query.Release();
		db.Close();
		return publicacionID;
	}
	
	/**
	 * Metodo: UpdateFavoritoAum
	 * Recibe: marcador y favorito
	 * Devuelve: favorito actual de la tabla
	 * Descripcion: actualiza si un aumentado es favorito o no
	 * */
	public int UpdateFavoritoAum(string marcador , int favorito)
	{
		// Matches Aumentado rows on their Marcador column, sets Favorito and then reads Favorito
		// back. It returns -1 when the UPDATE throws, and 0 when no row matches, because
		// idFavorito starts at 0.
		db.Open(filename);
		string cmd;
		int idFavorito = 0;
		int resultado = -1;
		
		cmd = "UPDATE Aumentado SET Favorito = " + favorito +
						" WHERE Marcador = '" + EscaparSql(marcador) + "'" ;
		
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion UpdateFavoritoAum " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		cmd = "SELECT Favorito FROM Aumentado WHERE Marcador = '" + EscaparSql(marcador) + "'";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idFavorito = query.GetInteger("favorito");
		}
		query.Release();
				
		if(idFavorito != -1)
		{
			resultado = idFavorito;
		}

		db.Close();
		return resultado;
	}
	
	public int SetToFavorito()
	{
		// Uses the marcador field, not a parameter. It looks up that marker's ID, marks the
		// Aumentado rows that carry the ID as favourites, and returns the Favorito value it reads
		// back, which is 1 after a successful update. It returns -1 if the UPDATE throws.
		db.Open(filename);
		string cmd;
		int idFavorito = 0;
		int resultado = -1;

		cmd = "SELECT ID_Marcador From Marcadores WHERE marcador = '" + EscaparSql(marcador) + "'";
		SQLiteQuery query = new SQLiteQuery(db,cmd);
		
		while(query.Step())
		{
			idFavorito = query.GetInteger("ID_Marcador");
		}
		
		query.Release();
		
		if(idFavorito > -1)
		{
			cmd = "UPDATE Aumentado SET Favorito = 1 WHERE ID_Marcador =" + idFavorito;
			
			try
			{
				query = new SQLiteQuery(db, cmd);
				query.Step();
				query.Release();
			}
			catch(Exception e)
			{
				if(DEBUG)
				{
					Debug.Log("--!!!!ERROR en funcion UpdateFavoritoAum " + e.Message);
					Debug.Log("-- La sentencia con error es: " + cmd);
				}
				db.Close();
				return -1;
			}
			
			cmd = "SELECT Favorito FROM Aumentado WHERE ID_Marcador = " + idFavorito;
			query = new SQLiteQuery(db, cmd);
			while(query.Step())
			{
				idFavorito = query.GetInteger("Favorito");
			}
			query.Release();

			if(idFavorito != -1)
			{
				resultado = idFavorito;
			}

		}
		db.Close();
		return resultado;
	}

	public bool EsFavorito(string nom)
	{
		// Two lookups. Overlay name gives ID_Overlay, then ID_Overlay gives Aumentado.Favorito.
		// Each keeps the last matching row. The result is true only when that Favorito equals 1,
		// so an unknown name gives false.
		db.Open(filename);

		int favorito = 0;

		int idOverlay = 0;

		string cmd = "SELECT ID_Overlay FROM Overlays WHERE Overlay = '" + EscaparSql(nom) + "'";
		SQLiteQuery query = new SQLiteQuery(db,cmd);
		while(query.Step())
		{
			idOverlay = query.GetInteger("ID_Overlay");
		}
		query.Release();

		cmd = "SELECT Favorito FROM Aumentado WHERE ID_Overlay = '" + idOverlay + "'";
		query = new SQLiteQuery(db,cmd);

		while(query.Step())
		{
			favorito = query.GetInteger("Favorito");
		}
		query.Release();

		db.Close();

		return favorito == 1;


	}
	
	
	public AumParam SelectParametros(string aumentado)
	{
		// Returns the stored position, rotation and scale as the "x;y;z" text that
		// GetStringFromVector writes, plus AppVersion. With several matching rows the last one
		// wins. With none, AumParam keeps its default field values.
		db.Open(filename);
		string cmd;
		AumParam param = new AumParam();
		
		cmd = "SELECT * FROM Overlays WHERE Overlay = '" + EscaparSql(aumentado) + "'";
		SQLiteQuery query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			//Transforma la posicion
			param.pos = query.GetString("Posicion");
			param.rot = query.GetString("Rotacion");
			param.sca = query.GetString("Escala");
			param.appVersion = query.GetInteger("AppVersion");
		}
		query.Release();
		db.Close();
		return param;
	}
	
	private int UpdateMarcador(string marcador, string key)
	{
		// Replaces the stored key for every row with this marker name. It returns the ID of the
		// last such row, 0 when none exists, and -1 when the UPDATE throws.
		db.Open(filename);
		string cmd;
		int idMarcador = 0;
				
		//Actualiza el registro de la tabla Marcadores
		cmd =  "UPDATE Marcadores SET KEY_Vuforia = '" + EscaparSql(key) + "' WHERE Marcador = '" + EscaparSql(marcador) + "'";
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion UpdateMarcador " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Marcador actualizado
		cmd = "SELECT ID_Marcador FROM Marcadores WHERE Marcador = '" + EscaparSql(marcador) + "'";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idMarcador = query.GetInteger("ID_Marcador");
		}
		query.Release();
		db.Close();
		return idMarcador;
	}
	
	private int InsertMarcador(string marcador, string key)
	{
		// Inserts the marker with its key and returns MAX(ID_Marcador) as the new ID, or -1 if the
		// INSERT throws.
		db.Open(filename);
		int idMarcador = 0;
		
		string cmd = "INSERT INTO Marcadores (Marcador, KEY_Vuforia) VALUES ('"
			+ EscaparSql(marcador) + "','" + EscaparSql(key) + "')";
		//Inserta el registro a la tabla Marcadores
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertMarcador " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Marcador que se acaba de insertar
		cmd = "SELECT MAX(ID_Marcador) as mMarcador FROM Marcadores";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idMarcador = query.GetInteger("mMarcador");
		}
		query.Release();
		db.Close();
		return idMarcador;
	}
	
	public List<string> ListaFavoritos()
	{
		db.Open(filename);
		List<string> resultados = new List<string>();
		// The inner join keeps only overlays that have a favourite Aumentado row. A name shows up
		// once for each such row, so duplicates are possible.
		string cmd = "SELECT Overlays.ID_Overlay , Overlay as Nombre, Favorito FROM Overlays " +
			"INNER JOIN Aumentado ON " +
			" Overlays.ID_Overlay = Aumentado.ID_Overlay "+
			"WHERE Aumentado.Favorito = 1";
		
		SQLiteQuery query = new SQLiteQuery(db, cmd);
		
		while(query.Step())
		{
			resultados.Add(query.GetString("Nombre"));
		}
		query.Release();
		db.Close();
		
		return resultados;
	}

	public bool BorraObjetosViejos()
	{
		// Both lists have to be read before db.Open below. Each helper opens and closes the shared
		// connection, and both select from the Aumentado rows that the first DELETE removes.
		List<string> imgBorrar = ListaImgBorrar();
		List<string> marcadoresBorrar = ListaMarcadoresBorrar();
		db.Open(filename);
		// julianday gives the age in days. For example, a row dated 46 days ago gives 46 > 45 and
		// is deleted, while one dated 45 days ago is kept. Fecha is written by date('now') in
		// InsertNewAumentado, in the same UTC calendar.
		string consulta ="DELETE FROM Aumentado "+
		"WHERE (julianday(Date('now')) - julianday(Fecha)) > 45  AND Favorito = 0";
		
		SQLiteQuery query;
		
		try
		{
			query = new SQLiteQuery(db,consulta);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion BorraObjetosViejos " + e.Message);
				Debug.Log("-- La sentencia con error es: " + consulta);
			}
			db.Close();
			return false;
		}
		
		// Runs after the Aumentado delete, so an overlay is removed only after the rows that
		// pointed at it are gone. Each step runs on its own with no enclosing transaction, so a
		// failure returns false and leaves the earlier deletes in place.
		foreach(string nImg in imgBorrar)
		{
			consulta ="DELETE FROM Overlays "+
				"WHERE Overlay = '" + EscaparSql(nImg) + "'";
			try
			{
				query = new SQLiteQuery(db,consulta);
				query.Step();
				query.Release();
			}
			catch(Exception e)
			{
				query.Release();
				if(DEBUG)
				{
					Debug.Log("--!!!!ERROR en funcion BorraObjetosViejos " + e.Message);
					Debug.Log("-- La sentencia con error es: " + consulta);
				}
				db.Close();
				return false;
			}
		}

		foreach(string marcador in marcadoresBorrar)
		{
			consulta ="DELETE FROM Marcadores "+
				"WHERE ID_Marcador = " + marcador;
			try
			{
				query = new SQLiteQuery(db,consulta);
				query.Step();
				query.Release();
			}
			catch(Exception e)
			{
				if(DEBUG)
				{
					Debug.Log("--!!!!ERROR en funcion BorraObjetosViejos " + e.Message);
					Debug.Log("-- La sentencia con error es: " + consulta);
				}
				db.Close();
				return false;
			}
		}
		db.Close();
		return true;
	}


	/**
	 * Metodo: BorraObjetoXOverlay
	 * */
	public bool BorraObjetoXOverlay(string overlay)
	{
		Debug.Log("BorrqOBjOverlay");
		// Follows overlay name to ID_Overlay, then to ID_Aumentado, then to ID_Marcador, keeping
		// the last match at each step and 0 when nothing matches. It then deletes the Aumentado
		// row, the overlay and the marker in that order, and stops with false at the first
		// failure.
		db.Open(filename);
		string consulta;

		SQLiteQuery query;
		
		int idOverlay = 0;
		int idAumentado = 0;
		int idMarcador = 0;

		consulta = "SELECT ID_Overlay FROM Overlays WHERE Overlay = '" + EscaparSql(overlay) + "'";
		query = new SQLiteQuery(db,consulta);

		while(query.Step())
		{
			idOverlay = query.GetInteger("ID_Overlay");
		}
		query.Release();

		consulta = "SELECT ID_Aumentado FROM Aumentado WHERE ID_Overlay = " + idOverlay;
		query = new SQLiteQuery(db,consulta);
		while(query.Step())
		{
			idAumentado = query.GetInteger("ID_Aumentado");
		}
		query.Release();

		consulta = "SELECT ID_Marcador FROM Aumentado WHERE ID_Aumentado = " + idAumentado;
		query = new SQLiteQuery(db,consulta);
		while(query.Step())
		{
			idMarcador = query.GetInteger("ID_Marcador");
		}
		query.Release();

		consulta = "DELETE FROM Aumentado WHERE id_Aumentado = " + idAumentado;
		try
		{
			query = new SQLiteQuery(db,consulta);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion BorraObjetoXOverlay (1)" + e.Message);
				Debug.Log("-- La sentencia con error es: " + consulta);
			}
			db.Close();
			return false;
		}

		consulta ="DELETE FROM Overlays "+
			"WHERE ID_Overlay = " + idOverlay;
		try
		{
			query = new SQLiteQuery(db,consulta);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion BorraObjetoXOverlay (1)" + e.Message);
				Debug.Log("-- La sentencia con error es: " + consulta);
			}
			db.Close();
			return false;
		}
		
		consulta ="DELETE FROM Marcadores "+
			"WHERE ID_Marcador = " + idMarcador;
		try
		{
			query = new SQLiteQuery(db,consulta);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion BorraObjetoXOverlay (1)" + e.Message);
				Debug.Log("-- La sentencia con error es: " + consulta);
			}
			db.Close();
			return false;
		}
		db.Close();
		return true;
	}
	
	/// <summary>
	/// This selects the overlay names linked to Aumentado rows older than 45 days that are not
	/// favourites. It uses the same condition as the purge, and leaves out an overlay that a row the
	/// purge keeps still names.
	/// </summary>
	public List<string> ListaImgBorrar()
	{
		
		db.Open(filename);
		// The NOT IN clause spares overlays that are still in use. For example, an overlay with
		// one 60-day-old non-favourite row and one 10-day-old row is left out, because the purge
		// keeps the newer row.
		string consulta = "SELECT Overlay from Overlays " + 
						  "WHERE ID_Overlay IN " +
						  "(SELECT ID_Overlay FROM Aumentado " +
						  "WHERE (julianday(Date('now')) - julianday(Fecha)) > 45 AND Favorito = 0 ) " +
						  "AND ID_Overlay NOT IN (SELECT ID_Overlay FROM Aumentado " +
						  "WHERE NOT ((julianday(Date('now')) - julianday(Fecha)) > 45 AND Favorito = 0))";
		List<string> resultados = new List<string>();
		SQLiteQuery query = new SQLiteQuery(db, consulta);

		while(query.Step())
		{
			resultados.Add(query.GetString("Overlay"));
		}
		query.Release();
		db.Close();
		return resultados;
	}
	
	/// <summary>
	/// Each marker ID is returned as text so that it can be placed directly in a DELETE statement.
	/// The same ID can appear more than once. A marker that a row the purge keeps still names is left out.
	/// </summary>
	public List<string> ListaMarcadoresBorrar()
	{
		db.Open(filename);
		// Returns one entry for each expiring Aumentado row, which is why a marker ID can repeat.
		// Deleting the same ID twice just affects no row the second time.
		string consulta = "SELECT ID_Marcador FROM Aumentado " +
						  "WHERE (julianday(Date('now')) - julianday(Fecha)) > 45 AND Favorito = 0 " +
						  "AND ID_Marcador NOT IN (SELECT ID_Marcador FROM Aumentado " +
						  "WHERE NOT ((julianday(Date('now')) - julianday(Fecha)) > 45 AND Favorito = 0))";
		List<string> resultados = new List<string>();
		SQLiteQuery query = new SQLiteQuery(db, consulta);

		while(query.Step())
		{
			resultados.Add(query.GetInteger("ID_Marcador").ToString()); 
		}
		query.Release();
		db.Close();
		return resultados;
	}
	
	public bool BorraFavorito()
	{
		db.Open(filename);
		// Clears the favourite flag on every Aumentado row. Each of them then becomes eligible for
		// the 45-day purge.
		string consulta ="UPDATE Aumentado SET Favorito = 0";
		try
		{
			SQLiteQuery query = new SQLiteQuery(db, consulta);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion BorraFavorito " + e.Message);
				Debug.Log("-- La sentencia con error es: " + consulta);
			}
			db.Close();
			return false;
		}
		
		db.Close();
		return true;
	}

	public bool BorraImagen(string nomImagen){
		// Deletes the ImgGuardadas rows with this name. It returns true even when no row matched,
		// and false only when the statement throws.
		db.Open(filename);
	
		string query ="DELETE FROM ImgGuardadas "+
			"WHERE Nombre_Imagen ='" + EscaparSql(nomImagen) + "'" ;
		try
		{
			SQLiteQuery cmd = new SQLiteQuery(db ,query);
			cmd.Step();
			cmd.Release();
		}
		catch(Exception e)
		{
			Debug.Log("--!!!!ERROR en funcion BorraImagen " + e.Message);
			Debug.Log("-- La sentencia con error es: " + query);
			db.Close();
			return false;
		}
		
		db.Close ();
		return true;
	}

	public bool BorraImagenes(){
		// Empties ImgGuardadas completely. It returns false only if the DELETE throws.
		db.Open(filename);
		
		string query ="DELETE FROM ImgGuardadas ";
		try
		{
			SQLiteQuery cmd = new SQLiteQuery(db ,query);
			cmd.Step();
			cmd.Release();
		}
		catch(Exception e)
		{
			Debug.Log("--!!!!ERROR en funcion BorraImagenes " + e.Message);
			Debug.Log("-- La sentencia con error es: " + query);
			db.Close();
			return false;
		}
		
		db.Close ();
		return true;
	}
	
	public bool InsertImagen(string nombreImg,string path)
	{
		// Records an image name and its path. Both are escaped, and the result is true unless the
		// INSERT throws.
		db.Open( filename );
		
		string query = "INSERT INTO ImgGuardadas(Nombre_Imagen, RutaImagen) VALUES ('" +
			EscaparSql(nombreImg) + "','" + EscaparSql(path) + "')";
		
		try
		{
			SQLiteQuery cmd = new SQLiteQuery(db,query);
			cmd.Step();
			cmd.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertImagen " + e.Message);
				Debug.Log("-- La sentencia con error es: " + query);
			}
			db.Close();
			return false;
		}
		
		db.Close();
		
		return true;
	}
	
	private bool AlterTable()
	{
		db.Open( filename );
		// Sends a whole transaction script as a single query. It adds the Posicion, Rotacion and
		// Escala text columns that GetStringFromVector values are stored in.
		string query = " BEGIN TRANSACTION; ALTER TABLE 'Overlays' ADD Posicion TEXT; " +
			" ALTER TABLE 'Overlays' ADD Rotacion TEXT; ALTER TABLE 'Overlays' ADD Escala TEXT; COMMIT;";
		
		try
		{
			SQLiteQuery cmd = new SQLiteQuery(db,query);
			cmd.Step();
			cmd.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertImagen " + e.Message);
				Debug.Log("-- La sentencia con error es: " + query);
			}
			db.Close();
			return false;
		}
		
		db.Close();
		
		return true;
	}

	private bool AlterTable2()
	{
		db.Open( filename );
		// Adds the AppVersion column without a declared type.
		string query = " BEGIN TRANSACTION; ALTER TABLE 'Overlays' ADD AppVersion; COMMIT;";
		
		try
		{
			SQLiteQuery cmd = new SQLiteQuery(db,query);
			cmd.Step();
			cmd.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertImagen " + e.Message);
				Debug.Log("-- La sentencia con error es: " + query);
			}
			db.Close();
			return false;
		}
		
		db.Close();
		
		return true;
	}

	/// <summary>
	/// The db parameter hides the field, so this opens and closes the connection that is passed in.
	/// It gives AppVersion 2 to every overlay row where it is NULL.
	/// </summary>
	private bool AlterTable3(SQLiteDB db){
				db.Open( filename );
				string query = "UPDATE Overlays SET AppVersion = 2 WHERE AppVersion is NULL";

				try
				{
						SQLiteQuery cmd = new SQLiteQuery(db,query);
						cmd.Step();
						cmd.Release();
				}
				catch(Exception e)
				{
						if(DEBUG)
						{
								Debug.Log("--!!!!ERROR en funcion InsertImagen " + e.Message);
								Debug.Log("-- La sentencia con error es: " + query);
						}
						db.Close();
						return false;
				}

				db.Close();

				return true;
		}
	
	public int InsertOverlayPorNombre( string nombreAset, string tipoOverlay, int AppVersion = 1)
	{
		// Same INSERT ... SELECT pattern as InsertOverlay, and likewise nothing is inserted when
		// tipoOverlay matches no CTipo_Overlay row. Version is 1, position and rotation are
		// "0;0;0", and scale is "1;1;1".
		db.Open(filename);
		int idOverlay = 0;
		
		//Inserta el registro a la tabla Overlay
		string cmd =  "INSERT INTO Overlays (Overlay,ID_Tipo_Overlay,Version, Posicion, Rotacion, Escala,AppVersion) " +
				"SELECT " +
				"'" + EscaparSql(nombreAset) + "' as Overlay , ID_Tipo_Overlay, " +
				"'" + 1 + "' as Version, " +
				"'" + GetStringFromVector(Vector3.zero) + "' as Posicion, " +
				"'" + GetStringFromVector(Vector3.zero) + "' as Rotacion, " +
				"'" + GetStringFromVector(Vector3.one) + "' as Escala, " + AppVersion + " as AppVersion" + 
				" FROM CTipo_Overlay WHERE Tipo_Overlay ='" + EscaparSql(tipoOverlay) + "'";  
		SQLiteQuery query;
		try
		{
			query = new SQLiteQuery(db, cmd);
			query.Step();
			query.Release();
		}
		catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!!!ERROR en funcion InsertOverlayPorNombre " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
			}
			db.Close();
			return -1;
		}
		
		//Obtiene el ID_Overlay que se acaba de insertar
		cmd = "SELECT MAX(ID_Overlay) as mOverlay FROM Overlays";
		query = new SQLiteQuery(db, cmd);
		while(query.Step())
		{
			idOverlay = query.GetInteger("mOverlay");
		}
		query.Release();
		db.Close();
		return idOverlay;
	}
	
	/// <summary>
	/// Find or create the overlay, then the marker, then the account, then the publication, and
	/// last write an Aumentado row that links the four IDs with today's date. Each helper closes
	/// the connection, so this method reopens it before its own queries. Returns false early only
	/// when the account lookup throws or a new publication has no valid account.
	/// </summary>
	public bool InsertNewAumentado(Aumentado aum , string marcador , string key_Vuforia = "")
	{
		string cmd = string.Empty;
		int Id_Overlay;
		int ID_Marcador;
		int ID_Cuenta = -1;
		int ID_Publicacion = -1;
		if(DEBUG)
		{
			Debug.Log( "InsertNewAumentado" );

		}

		//busca si ya existe el overlay en la DB.  si existe obtiene su id y lo actualiza
		Id_Overlay = ExisteOverlay(aum.nombreObj);
		//Revisa si el aumentado en la base de datos existe o no
		if(Id_Overlay == -1)
		{
			Id_Overlay = InsertOverlay(aum);
			if(DEBUG)
			{
				Debug.Log( "id_Overlay: " + Id_Overlay );
			}
		}
		else
		{
			Id_Overlay = UpdateOverLays(aum.nombreObj , aum.version , aum.appVersion);
		}
		
		//Revisa si la DB contiene el marcador
		ID_Marcador = ExisteMarcador(marcador);
		//Si no existe el marcador
		if(ID_Marcador == -1)
		{
			ID_Marcador = InsertMarcador(marcador, key_Vuforia);
			if(DEBUG)
			{
				Debug.Log( "id_Marcador: " + ID_Marcador );
			}
		}
		else
		{
			// An existing marker also gets its key overwritten, which can be the empty default.
			ID_Marcador = UpdateMarcador(marcador, key_Vuforia);
		}
		
		SQLiteQuery query;
		
		// A blank account leaves ID_Cuenta at -1, and that -1 is stored in the Aumentado row. The
		// marker helpers closed the shared connection, so each branch leaves it open again.
		if(aum.cuenta.Trim() != string.Empty)
		{
			// ID_Cuenta keeps -1 when no row matches, and that triggers the insert below.
			cmd = "SELECT ID_Cuenta FROM Cuentas WHERE Cuenta ='" + EscaparSql(aum.cuenta) + "'";
			try
			{
				db.Open( filename );
				query = new SQLiteQuery(db,cmd);
				while(query.Step())
				{
					ID_Cuenta = query.GetInteger("ID_Cuenta");
				}
				query.Release();
			}
			catch(Exception e)
			{
				Debug.Log("--!!!!ERROR en funcion GetInteger: " + e.Message);
				Debug.Log("-- La sentencia con error es: " + cmd);
				db.Close();
				return false;
			}
			
			if(ID_Cuenta == -1)
			{
				ID_Cuenta = InsertCuenta(aum.cuenta);
				Debug.Log("ID_Cuenta: " + ID_Cuenta);
				// InsertCuenta closed the connection, so it is opened again for the publication
				// lookup.
				db.Open( filename );
			}
		}
		else
		{
			Debug.Log("!ERROR No hay datos de la cuenta en aum");
			db.Open( filename );
		}

		if(aum.publicacion.Trim() != string.Empty)
		{		
			cmd = "SELECT ID_Publicacion FROM Publicaciones WHERE Publicacion ='" + EscaparSql(aum.publicacion) + "'";
			query = new SQLiteQuery(db,cmd);
			while(query.Step())
			{
				ID_Publicacion = query.GetInteger("ID_Publicacion");
			}
			query.Release();
			
			// A new publication needs an account ID. Without one the method returns false, and the
			// overlay and marker written above stay in the database.
			if(ID_Publicacion == -1)
			{
				if(ID_Cuenta != -1)
				{
					ID_Publicacion = InsertPublicacion(aum.publicacion, ID_Cuenta);
					db.Open(filename);
				}
				else
				{
						Debug.Log("No se tiene un Id_Cuenta valido para insertar la publicacion en InsertNewAumentado");
					return false;
				}
				
			}
		}
		else
		{
			Debug.Log("!ERROR No hay datos de la publicacion en aum");
		}
		
		// Any ID still at -1 is stored as -1. date('now') produces the UTC date that the 45-day
		// purge later compares against.
		cmd = "INSERT INTO Aumentado" +
			" (ID_Cuenta,ID_Publicacion, ID_Marcador,ID_Overlay,Fecha)" +
			" VALUES ("+ ID_Cuenta + ","  + ID_Publicacion + "," +  ID_Marcador + "," + Id_Overlay +",date('now'))";
 
		// This insert runs outside a try block, so an exception here reaches the caller.
		query = new SQLiteQuery(db, cmd);
		query.Step();
		query.Release();
		if(DEBUG)
		{
			Debug.Log("++ Exito : " + cmd);
		}
		
		db.Close();
		if(DEBUG)
		{
			Debug.Log("*************************************************************Termina Insert");
		}
		//Termina inserta
		return true;
	}
 
	/// <summary>
	/// Runs any query the caller builds and returns fieldName from the last row. It returns -1 when
	/// there are no rows or when the query throws. The caller is responsible for escaping any text
	/// in the query.
	/// </summary>
	public int SelectInt(string query, string fieldName)
	{
		int rtValue = -1;
		try
		{
			db.Open( filename );
			SQLiteQuery cmd = new SQLiteQuery(db,query);
			while(cmd.Step())
			{
				rtValue = cmd.GetInteger(fieldName);
			}
			cmd.Release();
			if(DEBUG)
			{
				Debug.Log("++ rtValue : " + rtValue); 
			}
		}catch(Exception e)
		{
			if(DEBUG)
			{
				Debug.Log("--!!ERROR en SelectInt(). El error es: " + e.ToString());
				Debug.Log("--La consulta con error es: " + query);
			}
			db.Close();
			return -1;
		}
		db.Close();
		return rtValue;
	}

	/// <summary>
	/// The three components are joined with ';', with a decimal point whatever the device's locale.
	/// For example, (1, 2.5, 0) becomes "1;2.5;0". This is the form kept in Posicion, Rotacion and
	/// Escala.
	/// </summary>
	private string GetStringFromVector(Vector3 vector)
	{
		return vector.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + vector.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";" + vector.z.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Doubles each single quote so that a value like it's becomes 'it''s' inside a quoted literal.
	/// Null is returned unchanged, and string concatenation then turns it into an empty literal ''.
	/// </summary>
	private string EscaparSql(string valor)
	{
		if(valor == null)
		{
			return valor;
		}
		return valor.Replace("'", "''");
	}

}
