// The content database: ControlDBV2 and ContetsManager in a scene of their own (as the AR
// scene has them), the first run and its purge, recording downloads, favourites, deletions, saved
// images, and the metadata parser.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// ControlDBV2 and ContetsManager run in a scene of their own. Sql opens the database file
/// directly, either to age rows before a purge or to check the rows an operation left behind.
/// </summary>
public class DatabaseTests
{
	const string Scene = "[{\"name\": \"DBController\", \"components\": [{\"type\": \"ControlDBV2\", \"dbName\": \"RAenIDB.sqlite\", \"cManager\": \"@ContetsManager\"}]},"
		+ " {\"name\": \"ContetsManager\", \"components\": [{\"type\": \"ContetsManager\"}]}]";

	public DatabaseTests ()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	static ControlDBV2 Db { get { return GameObject.Find ("DBController").GetComponent<ControlDBV2> (); } }

	// A started scene whose first run has copied the bundled database and purged it.
	static Harness Started ()
	{
		Harness h = new Harness (Scene);
		h.Run ("frames 5");
		return h;
	}

	/// <summary>
	/// The fractional x of pos tests decimal formatting under other locales. version is stored as
	/// text and appVersion as a number.
	/// </summary>
	static Aumentado Aum (string nombre, string cuenta = "Revista", string publicacion = "Num1")
	{
		Aumentado a = new Aumentado ();
		a.nombreObj = nombre;
		a.tipoAsset = "Asset";
		a.version = "3";
		a.appVersion = 3;
		a.pos = new Vector3 (0.5f, -1, 2);
		a.rot = new Vector3 (0, 90, 0);
		a.sca = Vector3.one;
		a.cuenta = cuenta;
		a.publicacion = publicacion;
		return a;
	}

	// Runs SQL on the database in persistentDataPath; the column "v" of each row, joined by commas.
	static string Sql (string sql)
	{
		// A separate connection on the file in persistentDataPath. Each query must name its result
		// column "v". A statement with no rows, such as an UPDATE, returns an empty string.
		SQLiteDB db = new SQLiteDB ();
		db.Open (Path.Combine (Application.persistentDataPath, "RAenIDB.sqlite"));
		SQLiteQuery q = new SQLiteQuery (db, sql);
		List<string> rows = new List<string> ();
		while (q.Step ()) rows.Add (q.GetString ("v"));
		q.Release ();
		db.Close ();
		return string.Join (",", rows);
	}

	// A Player `call`; its answer is the last line printed.
	static string Call (Harness h, string command)
	{
		// Trim comes first so a trailing newline does not leave an empty last line.
		string[] lines = h.Run ("call " + command).Trim ().Split ('\n');
		return lines [lines.Length - 1].Trim ();
	}

	[Fact]
	public void FirstRunCopiesTheDatabaseAndThePurgeTakesOldContentWithItsFile ()
	{
		using (Harness h = Started ()) {
			Assert.True (File.Exists (Path.Combine (h.DataDir, "RAenIDB.sqlite")));
			// Asset is type 1 and Video type 2, the ids the later checks expect for .unity3d and
			// .mp4 overlays.
			Assert.Equal ("Asset,Video", Sql ("SELECT Tipo_Overlay AS v FROM CTipo_Overlay ORDER BY ID_Tipo_Overlay"));
			foreach (string n in new[] { "Viejo", "Hoy", "Fav", "Borde" }) {
				Assert.True (Db.InsertNewAumentado (Aum (n + ".unity3d"), "M" + n));
				File.WriteAllText (Path.Combine (h.DataDir, n + ".unity3d"), n);
			}
			// A subquery template that turns a marker name into its ID_Marcador through
			// string.Format.
			string marker = "(SELECT ID_Marcador FROM Marcadores WHERE Marcador = '{0}')";
			// Viejo and Fav are 60 days old, Borde is 45 and Hoy is from today. Viejo alone is
			// purged later, so the cut-off lies past 45 days and within 60, and a favourite
			// survives it.
			Sql ("UPDATE Aumentado SET Fecha = date('now', '-60 days') WHERE ID_Marcador IN (" + string.Format (marker, "MViejo") + ", " + string.Format (marker, "MFav") + ")");
			Sql ("UPDATE Aumentado SET Fecha = date('now', '-45 days') WHERE ID_Marcador = " + string.Format (marker, "MBorde"));
			Sql ("UPDATE Aumentado SET Favorito = 1 WHERE ID_Marcador = " + string.Format (marker, "MFav"));
			// An old row whose overlay (Hoy) and one whose marker (MHoy) newer rows still name.
			Assert.True (Db.InsertNewAumentado (Aum ("Hoy.unity3d"), "MOtro"));
			Assert.True (Db.InsertNewAumentado (Aum ("Otro.unity3d"), "MHoy"));
			File.WriteAllText (Path.Combine (h.DataDir, "Otro.unity3d"), "Otro");
			// Ages the last two rows inserted, (Hoy, MOtro) and (Otro, MHoy).
			Sql ("UPDATE Aumentado SET Fecha = date('now', '-60 days') WHERE ID_Aumentado > (SELECT MAX(ID_Aumentado) - 2 FROM Aumentado)");
			// Loading a level starts the components again, this time over an existing database, so
			// the purge runs on the aged rows.
			h.Run ("load Test", "frames 5");
			// Otro's overlay, its file and MOtro go with the purged rows. Hoy and MHoy stay
			// because newer rows still name them.
			Assert.Equal ("Hoy.unity3d,Fav.unity3d,Borde.unity3d", Sql ("SELECT Overlay AS v FROM Overlays"));
			Assert.Equal ("MHoy,MFav,MBorde", Sql ("SELECT Marcador AS v FROM Marcadores"));
			Assert.Equal ("3", Sql ("SELECT COUNT(*) AS v FROM Aumentado"));
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Viejo.unity3d")));
			foreach (string n in new[] { "Hoy", "Fav", "Borde" })
				Assert.True (File.Exists (Path.Combine (h.DataDir, n + ".unity3d")));
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Otro.unity3d")));
		}
		// An empty file, as a failed copy leaves it, is copied over on the next start.
		using (Harness h = new Harness (Scene)) {
			// A zero-length database file is treated as missing and copied again.
			File.WriteAllBytes (Path.Combine (h.DataDir, "RAenIDB.sqlite"), new byte[0]);
			h.Run ("frames 5");
			Assert.Equal ("Asset,Video", Sql ("SELECT Tipo_Overlay AS v FROM CTipo_Overlay ORDER BY ID_Tipo_Overlay"));
		}
	}

	[Fact]
	public void ADownloadIsRecordedAndADownloadAgainUpdatesItsOverlay ()
	{
		using (Harness h = Started ()) {
			ControlDBV2 db = Db;
			Aumentado a = Aum ("Auto.unity3d");
			Assert.True (db.InsertNewAumentado (a, "Portada", "k1"));
			a.version = "4";
			// The same overlay and marker again with version 4 updates the existing overlay
			// instead of adding a second one.
			Assert.True (db.InsertNewAumentado (a, "Portada", "k1"));
			Assert.Equal ("1", Sql ("SELECT COUNT(*) AS v FROM Overlays"));
			Assert.Equal (4, db.ExisteOverlay ("Auto.unity3d"));
			Assert.Equal (-1, db.ExisteOverlay ("Nada.unity3d"));
			// One joined row proves each id in Aumentado points to the right account, publication,
			// marker (with its key), overlay and type 1.
			Assert.Equal ("Revista/Num1/Portada/k1/Auto.unity3d/1", Sql ("SELECT DISTINCT c.Cuenta || '/' || p.Publicacion || '/' || m.Marcador || '/' || m.KEY_Vuforia || '/' || o.Overlay || '/' || o.ID_Tipo_Overlay AS v"
				+ " FROM Aumentado a JOIN Cuentas c ON a.ID_Cuenta = c.ID_Cuenta JOIN Publicaciones p ON a.ID_Publicacion = p.ID_Publicacion AND p.ID_Cuenta = c.ID_Cuenta"
				+ " JOIN Marcadores m ON a.ID_Marcador = m.ID_Marcador JOIN Overlays o ON a.ID_Overlay = o.ID_Overlay"));
			AumParam p2 = db.SelectParametros ("Auto.unity3d");
			// Placement comes back as semicolon-separated strings, together with the app version.
			Assert.Equal ("0.5;-1;2|0;90;0|1;1;1|3", p2.pos + "|" + p2.rot + "|" + p2.sca + "|" + p2.appVersion);

			// No account (and no publication): the Aumentado row holds -1 for what is missing.
			Assert.True (db.InsertNewAumentado (Aum ("Suelto.unity3d", "", ""), "Otro"));
			Assert.True (db.InsertNewAumentado (Aum ("Solo.unity3d", ""), "Otro"));
			// An empty account gives -1 for both ids. With the account empty but the publication
			// named, the publication id is still found (1).
			Assert.Equal ("Suelto.unity3d/-1/-1,Solo.unity3d/-1/1", Sql ("SELECT o.Overlay || '/' || a.ID_Cuenta || '/' || a.ID_Publicacion AS v FROM Aumentado a JOIN Overlays o ON a.ID_Overlay = o.ID_Overlay WHERE o.Overlay LIKE 'So%' OR o.Overlay LIKE 'Su%'"));

			// A comma locale stores the same decimal point.
			CultureInfo.CurrentCulture = new CultureInfo ("es-ES");
			// es-ES writes decimals with a comma, and the culture is restored even if the insert
			// throws.
			try { Assert.True (db.InsertNewAumentado (Aum ("Coma.unity3d"), "Portada")); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
			Assert.Equal ("0.5;-1;2", db.SelectParametros ("Coma.unity3d").pos);
		}
	}

	[Fact]
	public void FavouritesAreSetListedAskedAndCleared ()
	{
		using (Harness h = Started ()) {
			// Apostrophes in the overlay and marker names check that quoting in the SQL holds.
			Assert.True (Db.InsertNewAumentado (Aum ("O'Neil.unity3d"), "Tapa'1"));
			// SetToFavorito and BorraFavorito take no argument and work on the marker stored in
			// this field.
			h.Run ("set DBController ControlDBV2 marcador Tapa'1");
			Assert.Equal ("1", Call (h, "DBController ControlDBV2 SetToFavorito"));
			Assert.Equal ("[O'Neil.unity3d]", Call (h, "DBController ControlDBV2 ListaFavoritos"));
			Assert.Equal ("True", Call (h, "DBController ControlDBV2 EsFavorito O'Neil.unity3d"));
			Assert.Equal ("True", Call (h, "DBController ControlDBV2 BorraFavorito"));
			Assert.Equal ("[]", Call (h, "DBController ControlDBV2 ListaFavoritos"));
			Assert.Equal ("False", Call (h, "DBController ControlDBV2 EsFavorito O'Neil.unity3d"));
		}
	}

	[Fact]
	public void DeletionsSavedImagesAndSingleValues ()
	{
		using (Harness h = Started ()) {
			Assert.True (Db.InsertNewAumentado (Aum ("Borrar.unity3d"), "MBorrar"));
			Assert.True (Db.InsertNewAumentado (Aum ("Queda.unity3d"), "MQueda"));
			File.WriteAllText (Path.Combine (h.DataDir, "Borrar.unity3d"), "x");
			Assert.Equal ("True", Call (h, "ContetsManager ContetsManager BorraRegsitroYArchivo Borrar.unity3d"));
			Assert.False (File.Exists (Path.Combine (h.DataDir, "Borrar.unity3d")));
			// The cross join gives exactly one row only when Overlays and Marcadores each hold one
			// row. So Borrar's overlay and marker are gone, and one Aumentado row is left.
			Assert.Equal ("Queda.unity3d/MQueda/1", Sql ("SELECT Overlay || '/' || Marcador || '/' || (SELECT COUNT(*) FROM Aumentado) AS v FROM Overlays, Marcadores"));

			Assert.Equal ("True", Call (h, "DBController ControlDBV2 InsertImagen a.png /fotos/a.png"));
			Assert.Equal ("True", Call (h, "DBController ControlDBV2 InsertImagen b'2.png /fotos/b'2.png"));
			Assert.Equal ("True", Call (h, "DBController ControlDBV2 BorraImagen a.png"));
			Assert.Equal ("b'2.png=/fotos/b'2.png", Sql ("SELECT Nombre_Imagen || '=' || RutaImagen AS v FROM ImgGuardadas"));
			Assert.Equal ("True", Call (h, "DBController ControlDBV2 BorraImagenes"));
			Assert.Equal ("0", Sql ("SELECT COUNT(*) AS v FROM ImgGuardadas"));

			// -1 is returned when the query finds no row.
			Assert.Equal (-1, Db.SelectInt ("SELECT ID_Overlay FROM Overlays WHERE Overlay = 'Nada'", "ID_Overlay"));
			int id = Db.InsertOverlayPorNombre ("Clip.mp4", "Video");
			// A new Video overlay gets type 2, version 1, position 0;0;0 and scale 1;1;1.
			Assert.Equal (id + "/2/1/0;0;0/1;1;1", Sql ("SELECT ID_Overlay || '/' || ID_Tipo_Overlay || '/' || Version || '/' || Posicion || '/' || Escala AS v FROM Overlays WHERE Overlay = 'Clip.mp4'"));
			// The column name is passed in lower case here, and the lookup is still expected to
			// find it.
			Assert.True (id > Db.SelectInt ("SELECT ID_Overlay FROM Overlays WHERE Overlay = 'Queda.unity3d'", "id_overlay"));
		}
	}

	[Fact]
	public void MetadataGivesOneAumentadoPerEvent ()
	{
		// The asset event has both archivos and archivos3 plus AppVersion 2. The video event has a
		// two-part Pos and no AppVersion.
		string json = "{\"Cuenta\": \"Revista\", \"Publicacion\": \"Num1\", \"Eventos\": ["
			+ "{\"Tipo\": \"Asset\", \"Pos\": \"0.5;-1;2\", \"Sca\": \"2;2;2\", \"Rot\": \"0;90;0\", \"version\": \"3\", \"urlbase\": \"http://c/\", \"AppVersion\": \"2\","
			+ " \"archivos\": [{\"iOS\": \"v.ios\"}, {\"Android\": \"Viejo.unity3d\"}], \"archivos3\": [{\"iOS\": \"a.ios\"}, {\"Android\": \"Auto.unity3d\"}]},"
			+ "{\"Tipo\": \"Video\", \"Pos\": \"1;2\", \"Sca\": \"1;1;1\", \"Rot\": \"0;0;0\", \"version\": \"1\", \"urlbase\": \"http://v/\","
			+ " \"archivos\": [{\"iOS\": \"c.mov\"}, {\"Android\": \"Clip.mp4\"}]}]}";
		List<Aumentado> l = new CyranexJsonParser ().ParseString (json);
		Assert.Equal (2, l.Count);
		// The asset's file name comes from archivos3's Android entry, not from archivos.
		Assert.Equal ("Asset Revista Num1 3 http://c/ 2 Auto.unity3d", string.Join (" ", l [0].tipoAsset, l [0].cuenta, l [0].publicacion, l [0].version, l [0].url, l [0].appVersion, l [0].nombreObj));
		Assert.True (l [0].pos == new Vector3 (0.5f, -1, 2) && l [0].sca == new Vector3 (2, 2, 2) && l [0].rot == new Vector3 (0, 90, 0));
		Assert.Equal ("Video Revista Num1 1 http://v/ 1 Clip.mp4", string.Join (" ", l [1].tipoAsset, l [1].cuenta, l [1].publicacion, l [1].version, l [1].url, l [1].appVersion, l [1].nombreObj));
		// A Pos with only two parts gives the zero vector, and the missing AppVersion reads as 1.
		Assert.True (l [1].pos == Vector3.zero && l [1].sca == Vector3.one);
		CultureInfo.CurrentCulture = new CultureInfo ("es-ES");
		try { l = new CyranexJsonParser ().ParseString (json); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
		Assert.Equal (new Vector3 (0.5f, -1, 2), l [0].pos);
		// A null Eventos list gives an empty result rather than an error.
		Assert.Empty (new CyranexJsonParser ().ParseString ("{\"Cuenta\": \"\", \"Publicacion\": \"\", \"Eventos\": null}"));
	}
}
