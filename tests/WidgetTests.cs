// The content widgets through the Player: the camera at the origin looking +z, the widgets' boxes
// at z=5, taps at their screen points; state read back from the engine.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

public class WidgetTests
{
	/// <summary>
	/// The half height at distance 5 for a 60° vertical view is tan 30° × 5 ≈ 2.887. The half width
	/// is scaled by 800/1280, so both axes come to about 221.7 pixels per unit.
	/// </summary>
	static readonly double Hh = Math.Tan (Math.PI / 6) * 5, Hw = Hh * 800 / 1280;
	static string F (double v) { return v.ToString ("0.###", CultureInfo.InvariantCulture); }
	// the screen point (pixels, origin top left) of the world point (x, y, 5)
	static string At (double x, double y) { return F (400 + x / Hw * 400) + " " + F (640 - y / Hh * 640); }
	static string Tap (double x, double y) { return "tap " + At (x, y); }
	/// <summary>
	/// Presses at the start, presses again at the end point, then releases there, so the pointer is
	/// held while it moves.
	/// </summary>
	static string[] Drag (double x, double y, double x2, double y2) { return new[] { "down " + At (x, y), "down " + At (x2, y2), "up " + At (x2, y2) }; }
	/// <summary>
	/// Fields use single quotes, which H later turns into double quotes. A literal apostrophe in a
	/// value would therefore break the JSON.
	/// </summary>
	static string C (string type, string fields = "") { return "{'type':'" + type + "'" + (fields == "" ? "" : "," + fields) + "}"; }
	static string Obj (string name, double x, double y, string extra, params string[] comps)
	{
		// A MeshRenderer is added only when none is given, so a custom renderer with its own
		// material is not doubled.
		if (!comps.Any (c => c.Contains ("MeshRenderer"))) comps = comps.Prepend (C ("MeshRenderer")).ToArray ();
		// The BoxCollider always comes first, ahead of the renderer and the given components.
		return "{'name':'" + name + "','position':[" + F (x) + "," + F (y) + ",5]" + extra + ",'components':[" + string.Join (",", comps.Prepend (C ("BoxCollider"))) + "]}";
	}
	// an object at (x, y, 5) with a unit box collider, a renderer unless one is given, and the components
	static string Box (string name, double x, double y, params string[] comps) { return Obj (name, x, y, "", comps); }
	// a box with the clip "A" (5 s) and an animation script that targets it
	static string Animated (string name, double x, double y, string script, string fields = "")
	{
		// The script's target and animName are one-element arrays that point back to the box
		// itself.
		return Box (name, x, y, C ("Animation", "'clips':{'A':5}"), C (script, "'target':['@" + name + "'],'animName':['A']" + fields));
	}
	static Harness H (params string[] objs)
	{
		// ContetsManager is disabled, so its own updates do not run. The tests set its trackLost
		// flag directly through Lost.
		string scene = "[{'name':'ARCamera','tag':'MainCamera','components':[{'type':'Camera'}]},"
			+ "{'name':'ContetsManager','components':[{'type':'ContetsManager','enabled':false}]}," + string.Join (",", objs) + "]";
		return new Harness (scene.Replace ('\'', '"'));
	}
	static T Get<T> (string path) { return GameObject.Find (path).GetComponent<T> (); }
	static Vector3 Pos (string path) { return GameObject.Find (path).transform.position; }
	/// <summary>
	/// The 0.011 tolerance allows for small differences in floating point and frame timing.
	/// </summary>
	static void Near (float x, float y, float z, string path) { Assert.True (Vector3.Distance (new Vector3 (x, y, z), Pos (path)) < 0.011f, path + " at " + Pos (path)); }
	static Material Mat (string path) { return Get<Renderer> (path).sharedMaterial; }
	static string Tx (string path) { return Mat (path).mainTexture.name; }
	static AnimationState St (string path) { return Get<Animation> (path) ["A"]; }
	static bool Playing (string path) { return Get<Animation> (path).isPlaying; }
	static bool Sounds (string path) { return Get<AudioSource> (path).isPlaying; }
	/// <summary>
	/// A command that sets the contents manager's trackLost, which the widgets read to stop or
	/// resume.
	/// </summary>
	static string Lost (bool lost) { return "set ContetsManager ContetsManager trackLost " + (lost ? "true" : "false"); }

	[Fact]
	public void ChangeMaterialCyclesTextures ()
	{
		using (Harness h = H (Box ("A", 0, 0, C ("MeshRenderer", "'material':'M','mainTexture':'T0'"), C ("ChangeMaterial", "'texturas':['T1','T2'],'targetName':'A'")),
			Box ("B", 0, 1.5, C ("MeshRenderer", "'mainTexture':'B0'"), C ("ChangeMaterialV2", "'texturas':['B1'],'targetName':'Nada','camaraName':''")))) {
			// ChangeMaterialV2 reports its missing target on the first frame. B is then left
			// alone, and a tap on it keeps B0.
			Assert.Contains ("No se encuentra 'Nada'", h.Run ("frames 1"));
			// Each tap moves A to the next texture, and after T2 it goes back to the renderer's
			// original T0.
			Assert.Equal (new[] { "T1", "T2", "T0" }, Enumerable.Range (0, 3).Select (i => { h.Run (Tap (0, 0)); return Tx ("A"); }));
			// Setting the texture by index works on an instance of material M.
			Assert.Contains ("material = M (Instance) (texture T1,", h.Run ("call A ChangeMaterial ChangeTexture 1", "print A MeshRenderer material"));
			// An index past the list is logged and changes nothing.
			Assert.Contains ("No se pudo cargar la textura con indice: 5", h.Run ("call A ChangeMaterial ChangeTexture 5"));
			h.Run (Tap (0, 1.5));
			Assert.Equal ("B0", Tx ("B"));
		}
	}

	[Fact]
	public void ChangeMaterialV3WithVariableControl ()
	{
		string cm = "'texturas':['T0','T1','T2'],'target':'@Slide','controlTexturaA':'@VC','camaraName':'ARCamera','laDireccion':";
		using (Harness h = H (Box ("Slide", 0, 1.5, C ("MeshRenderer", "'mainTexture':'T0'")),
			Box ("Back", -1, -1.5, C ("ChangeMaterialV3", cm + "'ATRAS'")), Box ("Next", 1, -1.5, C ("ChangeMaterialV3", cm + "'ADELANTE'")),
			Box ("Fin", 0, -1.5), Box ("VC", 3, 3, C ("VariableControl", "'objetosCMat':['@Back','@Next'],'numText':3,'adelante':'@Next','finalizar':'@Fin'")))) {
			// On the first slide, Back does nothing and VariableControl keeps Fin's collider off.
			h.Run ("frames 1", Tap (-1, -1.5));
			Assert.Equal ("T0", Tx ("Slide"));
			Assert.False (Get<Collider> ("Fin").enabled);
			// The third tap on Next changes nothing: the second already reached T2, the last of
			// numText 3, and disabled Next while enabling Fin.
			h.Run (Tap (1, -1.5), Tap (1, -1.5), Tap (1, -1.5));
			Assert.Equal ("T2", Tx ("Slide"));
			Assert.False (Get<Collider> ("Next").enabled);
			Assert.True (Get<Collider> ("Fin").enabled);
			h.Run (Tap (-1, -1.5));
			Assert.Equal ("T1", Tx ("Slide"));
		}
	}

	[Fact]
	public void ChangeShaderCyclesMaterials ()
	{
		// S1 toggles between M1 and its own material. S2 cycles its list even though its camera
		// name matches no object.
		using (Harness h = H (Box ("S1", 0, 1.5, C ("MeshRenderer", "'material':'Own'"), C ("ChangeShader", "'materiales':['M1'],'targetName':'S1'")),
			Box ("S2", 0, 0, C ("MeshRenderer", "'material':'Own2'"), C ("ChangeShaderV2", "'materiales':['N1','N2'],'targetName':'S2','camaraName':'Nada'")),
			Box ("S3", 0, -1.5, C ("MeshRenderer", "'material':'Own3'"), C ("ChangeShaderV3", "'materiales':['P1'],'targetName':'S3'")))) {
			h.Run (Tap (0, 1.5));
			Assert.Equal ("M1", Mat ("S1").name);
			// S1's second tap brings back its own material, as an instance. Two taps on S2 reach
			// N2, and index 1 on S3 selects P1.
			h.Run (Tap (0, 1.5), Tap (0, 0), Tap (0, 0), "call S3 ChangeShaderV3 ChangeMaterial 1");
			Assert.Equal (new[] { "Own (Instance)", "N2", "P1" }, new[] { "S1", "S2", "S3" }.Select (p => Mat (p).name));
		}
	}

	[Fact]
	public void RunAnimationTogglesAndPauses ()
	{
		using (Harness h = H (Animated ("R1", -1, 0, "RunAnimation"), Animated ("R2", 1, 0, "RunAnimationV2", ",'cameraName':'Nada'"))) {
			// RunAnimation acts on the release, so the press alone starts nothing.
			h.Run ("down " + At (-1, 0));
			Assert.False (Playing ("R1"));
			Assert.Contains ("[Animation] R1 plays A", h.Run ("up " + At (-1, 0)));
			// RunAnimationV2 acts on the press, and does so with a camera name that finds nothing.
			h.Run ("down " + At (1, 0));
			Assert.True (Playing ("R2"));
			// A second tap on R2 stops it, and PauseAnim freezes R1 at its current time.
			h.Run ("up " + At (1, 0), Tap (1, 0), "call R1 RunAnimation PauseAnim");
			Assert.False (Playing ("R2"));
			float t = St ("R1").time;
			h.Run ("frames 5");
			Assert.Equal (t, St ("R1").time);
			// resuming with the default animSpeed of -1 plays forwards
			h.Run ("call R1 RunAnimation PauseAnim", "call R2 RunAnimationV2 PauseAnim", "call R2 RunAnimationV2 PauseAnim");
			Assert.Equal (1f, St ("R1").speed);
			Assert.Equal (1f, St ("R2").speed);
		}
	}

	[Fact]
	public void RunAnimationV3AutoRunAndTracking ()
	{
		// Without botonazo the clip runs by itself from 0.5 s to 1 s at double speed, and it
		// restarts each time it reaches the end.
		using (Harness h = H (Animated ("A3", 0, 0, "RunAnimationV3", ",'botonazo':false,'iniTime':[0.5],'endTime':[1],'animSpeed':[2]"))) {
			// 40 frames hold several restarts, each logged as "plays A".
			Assert.True (h.Run ("frames 40").Split ("plays A").Length > 3);
			Assert.InRange (St ("A3").time, 0.5f, 1.07f);
			// Losing the track stops the clip and rewinds it to 0.
			h.Run (Lost (true), "frames 1");
			Assert.False (Playing ("A3"));
			Assert.Equal (0f, St ("A3").time);
			// When the track returns the clip starts again from near 0, not from iniTime.
			h.Run (Lost (false), "frames 1");
			Assert.True (Playing ("A3"));
			Assert.InRange (St ("A3").time, 0f, 0.2f);
		}
	}

	[Fact]
	public void RunAnimationV4EndTimeAndSecondTap ()
	{
		using (Harness h = H (Animated ("A", -1, 0, "RunAnimationV4", ",'iniTime':[0.2],'endTime':[1]"),
			Animated ("B", 1, 0, "RunAnimationV4", ",'stopDobleBoton':true"))) {
			// A second tap on A does not stop it. B's first tap starts it, because stopDobleBoton
			// acts only on a second tap.
			h.Run (Tap (-1, 0), Tap (-1, 0), Tap (1, 0));
			Assert.True (Playing ("A") && Playing ("B"));
			// After one second A has passed its endTime of 1 and stopped, and a second tap on B
			// stops B.
			h.Run ("wait 1", Tap (1, 0));
			Assert.False (Playing ("A") || Playing ("B"));
			// A stopped clip is left at its iniTime of 0.2.
			Assert.Equal (0.2f, St ("A").time);
			// a camera not tagged as the main one still takes taps
			GameObject.Find ("ARCamera").tag = "Untagged";
			h.Run (Tap (-1, 0));
			Assert.True (Playing ("A"));
		}
	}

	[Fact]
	public void RunAnimationV5SecondTap ()
	{
		string[] modes = { "STOP", "REINICIO", "IGNORAR", "STOPREINI" };
		// Each mode gets a corner 0.8 units off the centre, so the taps do not overlap.
		double[][] at = { new[] { -0.8, 0.8 }, new[] { 0.8, 0.8 }, new[] { -0.8, -0.8 }, new[] { 0.8, -0.8 } };
		using (Harness h = H (modes.Select ((m, i) => Animated (m, at [i] [0], at [i] [1], "RunAnimationV5", ",'alPresionarNuevamente':'" + m + "'")).ToArray ())) {
			string[] taps = at.Select (p => Tap (p [0], p [1])).ToArray ();
			h.Run (taps);
			h.Run ("frames 10");
			// After ten frames the same taps run again, so each mode handles a second tap.
			h.Run (taps);
			// STOP and STOPREINI stop, REINICIO restarts from the beginning, and IGNORAR keeps
			// going.
			Assert.Equal (new[] { false, true, true, false }, modes.Select (Playing));
			Assert.InRange (St ("REINICIO").time, 0f, 0.3f);
			Assert.InRange (St ("IGNORAR").time, 0.5f, 2f);
			// STOPREINI both stops and rewinds to 0.
			Assert.Equal (0f, St ("STOPREINI").time);
		}
	}

	[Fact]
	public void RunAnimatorParameters ()
	{
		string ra = "'paramName':['Abrir'],'alPresionarNuevamente':";
		using (Harness h = H (Box ("P", -1, 0, C ("Animator"), C ("RunAnimator", "'target':['@P']," + ra + "'PAUSA'")),
			Box ("S", 1, 0, C ("Animator"), C ("RunAnimator", "'target':['@S'],'animSpeed':[2]," + ra + "'STOPREINI'")))) {
			// The first tap sets the bool parameter Abrir.
			h.Run (Tap (-1, 0));
			Animator p = Get<Animator> ("P"), s = Get<Animator> ("S");
			Assert.True (p.GetBool ("Abrir"));
			// Under PAUSA the second tap pauses the Animator at speed 0, and a third tap resumes
			// it at 1.
			h.Run (Tap (-1, 0));
			Assert.Equal (0f, p.speed);
			h.Run (Tap (-1, 0), Tap (1, 0));
			Assert.Equal (1f, p.speed);
			// S's first tap uses its animSpeed of 2.
			Assert.Equal (2f, s.speed);
			// Under STOPREINI the second tap clears the bool and stops the Animator.
			h.Run (Tap (1, 0));
			Assert.False (s.GetBool ("Abrir"));
			Assert.Equal (0f, s.speed);
			// The setters record integer, float and optional named parameters. The optional float
			// uses the name given by SetOptionalParam.
			Assert.Contains ("[IntParam, 3], [FloatParam, 0.5], [Peso, 2]", h.Run ("call P RunAnimator SetIntParam 3", "call P RunAnimator SetFloatParam 0.5",
				"call P RunAnimator SetOptionalParam Peso", "call P RunAnimator SetFloatOptionalParam 2", "print P Animator parameters"));
		}
		// each target is judged by its own Animator
		using (Harness h = H (Box ("P", 0, 0, C ("Animator"), C ("RunAnimator", "'target':['@P','@Q'],'paramName':['Abrir','Abrir']")), Box ("Q", 3, 3, C ("Animator")))) {
			// Q has no script of its own, yet P's second target sets Q's Abrir and its speed on
			// Q's own Animator.
			h.Run (Tap (0, 0));
			Assert.True (Get<Animator> ("Q").GetBool ("Abrir") && Get<Animator> ("Q").speed == 1f);
		}
	}

	[Fact]
	public void SwipeCtrlSides ()
	{
		using (Harness h = H (Animated ("Der", -1, 1.5, "RunAnimationV4"), Animated ("Izq", 1, 1.5, "RunAnimationV4"),
			Box ("Swipe", 0, -1.5, C ("SwipeCtrl", "'animDer':'@Der','animIzq':'@Izq'")))) {
			// One finger begins, moves and ends on the same row, so only the horizontal distance
			// differs.
			Func<int, int, string[]> swipe = (x, x2) => new[] { "touch 0 Began " + x + " 640", "touch 0 Moved " + x2 + " 640", "touch 0 Ended " + x2 + " 640" };
			// A 40-pixel move is too short to count as a swipe.
			h.Run (swipe (300, 340));
			Assert.False (Playing ("Der") || Playing ("Izq"));
			// 70 pixels to the right plays animDer, and 80 to the left plays animIzq.
			h.Run (swipe (300, 370));
			Assert.True (Playing ("Der"));
			h.Run (swipe (400, 320));
			Assert.True (Playing ("Izq"));
		}
	}

	[Fact]
	public void SoundControlTimed ()
	{
		// S1 waits iniTime 1 s, then plays for duracion 1 s. S2 starts playing at once.
		using (Harness h = H (Box ("S1", 0, 0, C ("AudioSource", "'clip':'Musica'"), C ("SoundControl", "'iniTime':1,'duracion':1")),
			Box ("S2", 0, 1.5, C ("AudioSource"), C ("SoundControl", "'autoPlay':true,'duracion':100")))) {
			h.Run ("wait 0.5");
			Assert.False (Sounds ("S1"));
			// At 1.1 s S1 has started, and at 2.1 s it has stopped. S2's 100 s duration keeps it
			// playing until the track is lost.
			Assert.Contains ("[AudioSource] S1 plays Musica", h.Run ("wait 0.6"));
			h.Run ("wait 1");
			Assert.True (!Sounds ("S1") && Sounds ("S2"));
			h.Run (Lost (true), "frames 1");
			Assert.False (Sounds ("S2"));
		}
	}

	[Fact]
	public void SoundControlV2V3 ()
	{
		using (Harness h = H (Box ("On", -1, 0, C ("AudioSource"), C ("SoundControlV2", "'eventoBoton':true,'sonar':true")),
			Box ("Off", 1, 0, C ("AudioSource"), C ("SoundControlV2", "'eventoBoton':true")),
			Box ("V3a", -1, -1.5, C ("AudioSource"), C ("SoundControlV3", "'target':'@V3a','eventoBoton':true,'sonar':true,'otrosAudios':['@V3b']")),
			Box ("V3b", 1, -1.5, C ("AudioSource"), C ("SoundControlV3", "'target':'@V3b','iniTime':0.5")),
			Box ("T", 3, 3, C ("AudioSource"), C ("SoundControlV2", "'iniTime':1")))) {
			// On is set to sound when tapped. Off is started by PlayAudio and then stopped by its
			// tap. V3b starts by itself after 0.5 s.
			h.Run (Tap (-1, 0), "call Off SoundControlV2 PlayAudio", Tap (1, 0), "wait 0.5");
			Assert.Equal (new[] { true, false, true }, new[] { "On", "Off", "V3b" }.Select (Sounds));
			// Tapping V3a plays it and stops V3b, which is listed in otrosAudios.
			h.Run (Tap (-1, -1.5));
			Assert.True (Sounds ("V3a") && !Sounds ("V3b"));
			h.Run (Lost (true), "frames 1");
			Assert.False (Sounds ("V3a"));
			// On returning, V3b starts its 0.5 s delay again: silent at 0.4 s, playing at 0.6 s.
			h.Run (Lost (false), "wait 0.4");
			Assert.False (Sounds ("V3b"));
			h.Run ("wait 0.2");
			Assert.True (Sounds ("V3b"));
			// the timed V2 lost its track while waiting, and plays once it is back
			Assert.True (Sounds ("T"));
		}
	}

	const string Texto = "{'name':'Texto','components':[{'type':'TextMesh'},{'type':'MeshRenderer'}]}";
	/// <summary>
	/// Balloon settings: height 2.15, width 2, red balloon, blue text, font size 0.5. The text
	/// after the "text:" prefix is what is shown.
	/// </summary>
	const string Globo = "'altura':2.15,'ancho':2,'globoColor':[1,0,0],'textColor':[0,0,1],'fontSize':0.5,'texto':'text:Hola'";
	// a balloon's Images: show and hide clips, the clip events' script, the parts
	static string Images (string acciones, string more = "")
	{
		// The parts sit at z −1, 0 and 1. Extra children in more must end with a comma, because
		// they are placed before the parts.
		return "{'name':'Images','components':[" + C ("Animation", "'clips':{'ShowGlobo':0.5,'HideGlobo':0.5}") + "," + acciones + "],'children':[" + more
			+ string.Join (",", new[] { "GloboCentral", "GloboInf", "GloboSup" }.Select ((n, i) => "{'name':'" + n + "','position':[0,0," + (i - 1) + "],'components':[" + C ("MeshRenderer") + "]}")) + "]}";
	}

	[Fact]
	public void GloboAndDisparaGlobo ()
	{
		// The balloon sits at (0, 1, 5) with its text beside the Images, whose AccionesAnim calls
		// back to the GloboController.
		string globo = "{'name':'Globo','position':[0,1,5],'components':[" + C ("GloboController", Globo + ",'CameraName':'ARCamera'") + "],'children':["
			+ Images (C ("AccionesAnim", "'control':'@Globo'"), Texto + ",") + "]}";
		using (Harness h = H (globo, Box ("Btn", 0, -1.5, C ("DisparaGlobo", "'globoTrans':'@Globo','targetReady':true")))) {
			// After one frame the text is set but hidden, and the Images are scaled to zero until
			// the balloon is shown.
			h.Run ("frames 1");
			Transform texto = GameObject.Find ("Globo/Texto").transform;
			Assert.True (Get<TextMesh> ("Globo/Texto").text == "Hola" && !Get<Renderer> ("Globo/Texto").enabled);
			Assert.Equal (Vector3.zero, GameObject.Find ("Globo/Images").transform.localScale);
			Assert.Equal (new Color (1, 0, 0), Mat ("Globo/Images/GloboCentral").color);
			Assert.Equal (-1f, GameObject.Find ("Globo/Images/GloboInf").transform.localPosition.z, 3);
			// The central part takes (ancho, 1, altura) = (2, 1, 2.15).
			Assert.Equal (new Vector3 (2, 1, 2.15f), GameObject.Find ("Globo/Images/GloboCentral").transform.localScale);
			// The balloon turns to face the camera at the origin, which is a yaw of 180° from z =
			// 5.
			Assert.Equal (180f, GameObject.Find ("Globo").transform.eulerAngles.y, 2);
			Assert.Contains ("Images plays ShowGlobo", h.Run (Tap (0, -1.5)));
			// The animation event shows the text at its font size of 0.5. The next tap on the
			// trigger hides the balloon.
			h.Run ("call Globo/Images AccionesAnim MuestraOcultaTexto 1");
			Assert.True (Get<Renderer> ("Globo/Texto").enabled && texto.localScale.x == 0.5f);
			Assert.Contains ("Images plays HideGlobo", h.Run (Tap (0, -1.5)));
		}
	}

	static string GloboV2 (string name, double x, string otro)
	{
		// Each balloon lists the other in otrosGlobos, and AccionesAnimV2 reaches the text through
		// textoGO.
		return "{'name':'" + name + "','position':[" + F (x) + ",1.5,5],'components':[" + C ("GloboControllerV2", Globo + ",'cameraName':'Nada','otrosGlobos':['@" + otro + "']")
			+ "],'children':[" + Texto + ",{'name':'PortaImagenes','children':[" + Images (C ("AccionesAnimV2", "'control':'@" + name + "','textoGO':'@" + name + "/Texto'")) + "]}]}";
	}

	[Fact]
	public void DisparaGloboV2ClosesTheOthers ()
	{
		using (Harness h = H (GloboV2 ("G1", -1, "G2"), GloboV2 ("G2", 1, "G1"),
			Box ("B1", -1, -1.5, C ("DisparaGloboV2", "'globoTrans':'@G1','targetReady':true")), Box ("B2", 1, -1.5, C ("DisparaGloboV2", "'globoTrans':'@G2','targetReady':true")))) {
			h.Run (Tap (-1, -1.5));
			Assert.True (Get<GloboControllerV2> ("G1").globoAbierto);
			Transform g1 = GameObject.Find ("G1").transform;
			// An open balloon faces the camera: its forward points from its position back to the
			// origin.
			Assert.True (Vector3.Distance (g1.forward, -g1.position.normalized) < 0.01f);
			Assert.Equal (2f, GameObject.Find ("G1/Texto").transform.localPosition.z, 3);
			// Opening G2 hides G1 through otrosGlobos.
			Assert.Contains ("Images plays HideGlobo", h.Run (Tap (1, -1.5), "call G2/PortaImagenes/Images AccionesAnimV2 MuestraOcultaTexto 1"));
			Assert.True (!Get<GloboControllerV2> ("G1").globoAbierto && Get<GloboControllerV2> ("G2").globoAbierto && Get<Renderer> ("G2/Texto").enabled);
		}
	}

	[Fact]
	public void ContadorCountsTaps ()
	{
		// C1 triggers T after endValue 2 taps. C2 counts with unaVez and sends its count to Txt.
		using (Harness h = H (Animated ("T", 0, 1.5, "RunAnimationV3"), Animated ("T2", 3, 3, "RunAnimationV4"), Box ("Txt", 3, -3, C ("TextMesh")),
			Box ("C1", -1, 0, C ("Cuenta", "'endValue':2"), C ("Contador", "'laCuenta':'@C1','target':'@T'")),
			Box ("C2", 1, 0, C ("CuentaV2", "'endValue':2,'target':'@T2','textoSalida':'@Txt'"), C ("ContadorV2", "'laCuenta':'@C2','unaVez':true")))) {
			h.Run (Tap (-1, 0));
			// One tap is below endValue 2.
			Assert.False (Playing ("T"));
			h.Run (Tap (-1, 0), Tap (1, 0), Tap (1, 0));
			Assert.True (Playing ("T"));
			// With unaVez, two taps leave C2's count at 1.
			Assert.Equal (1, Get<CuentaV2> ("C2").GetContador ());
			// After IniContador, one more tap reaches the target, and SendToText writes "2".
			h.Run ("call C2 ContadorV2 IniContador", Tap (1, 0), "call C2 CuentaV2 SendToText");
			Assert.True (Playing ("T2"));
			Assert.Equal ("2", Get<TextMesh> ("Txt").text);
		}
	}

	[Fact]
	public void CollisionControlCountsContacts ()
	{
		string ball = ",'tag':'Bola'";
		using (Harness h = H (Animated ("T", 0, 1.5, "RunAnimationV3"),
			Box ("Wall", 0, 0, C ("Cuenta", "'endValue':2"), C ("CollisionControl", "'colliderTag':'Bola','laCuenta':'@Wall','target':'@T'")),
			Box ("Wall2", 0, -3, C ("Cuenta", "'endValue':5"), C ("CollisionControlV2", "'colliderTag':'Bola','laCuenta':'@Wall2','unaVez':true")),
			Obj ("Ball", 3, 0, ball, C ("BoxCollider", "'isTrigger':true")), Obj ("Ball2", 3, -3, ball, C ("BoxCollider", "'isTrigger':true")))) {
			// Moving Ball in, out and in again makes two contacts, which reach endValue 2 and play
			// T.
			foreach (string p in new[] { "[0,0,5]", "[3,0,5]", "[0,0,5]" }) h.Run ("set Ball Transform position " + p, "frames 1");
			Assert.True (Playing ("T"));
			foreach (string p in new[] { "[0,-3,5]", "[3,-3,5]", "[0,-3,5]" }) h.Run ("set Ball2 Transform position " + p, "frames 1");
			// With unaVez, Wall2 counts only one of the two contacts.
			Assert.Equal (1, Get<Cuenta> ("Wall2").GetContador ());
		}
	}

	[Fact]
	public void ControlAvanceWhileHeld ()
	{
		using (Harness h = H (Box ("Car", 0, 1.5), Box ("Btn", 0, -1.5),
			Box ("Ctl", 3, 3, C ("ControlAvance", "'target':'@Car','botonAvanza':'@Btn','transformacion':'POSICION','tipoAvance':'ONCE','endPos':[2,1.5,5],'speed':30")))) {
			// While the button is held the car moves at speed 30 toward endPos. Five frames take
			// it part way.
			h.Run ("down " + At (0, -1.5), "frames 5");
			float x = Pos ("Car").x;
			Assert.InRange (x, 0.3f, 1.8f);
			// Releasing the button stops it exactly where it was.
			h.Run ("up " + At (0, -1.5), "frames 5");
			Assert.Equal (x, Pos ("Car").x);
			// after a pause, a press restarts the timer: one held frame moves a frame's step
			h.Run ("wait 10", "down " + At (0, -1.5), "frames 1", "up " + At (0, -1.5));
			Assert.InRange (Pos ("Car").x - x, 0.001f, 0.1f);
			// Holding long enough reaches endPos exactly and logs the end.
			Assert.Contains ("Termino Avance", h.Run ("down " + At (0, -1.5), "frames 20"));
			Assert.Equal (new Vector3 (2, 1.5f, 5), Pos ("Car"));
		}
		// a LOOP started by IniciaAvance goes back to where the target started
		using (Harness h = H (Box ("Car", 0, 1.5), Box ("Btn", 0, -1.5),
			Box ("Ctl", 3, 3, C ("ControlAvance", "'target':'@Car','botonAvanza':'@Btn','transformacion':'POSICION','tipoAvance':'LOOP','endPos':[2,1.5,5],'speed':30")))) {
			// IniciaAvance runs the loop with no button. By the end the car is back below x = 1,
			// with y and z unchanged.
			Assert.Contains ("Termino Avance", h.Run ("frames 1", "call Ctl ControlAvance IniciaAvance", "frames 15"));
			Assert.True (Pos ("Car").x < 1);
			Assert.Equal ((1.5f, 5f), (Pos ("Car").y, Pos ("Car").z));
		}
	}

	[Fact]
	public void DesplazamientoControlSlides ()
	{
		// A tap starts a slide toward posFin at speed 1, and lock2do keeps a second tap from
		// interrupting it.
		using (Harness h = H (Box ("Mover", 0, 1.5), Box ("Btn", 0, -1.5, C ("DesplazamientoControl", "'target':'@Mover','posFin':[1,1.5,5],'vel':1,'botonazo':true,'lock2do':true")))) {
			// After 0.5 s the slide is about halfway to x = 1.
			h.Run (Tap (0, -1.5), "wait 0.5");
			float x = Pos ("Mover").x;
			Assert.InRange (x, 0.3f, 0.8f);
			// The second tap does not stop the slide. After another second it has reached posFin.
			h.Run (Tap (0, -1.5));
			Assert.True (Pos ("Mover").x > x);
			h.Run ("wait 1");
			Near (1, 1.5f, 5, "Mover");
		}
	}

	[Fact]
	public void DragControlsFollow ()
	{
		using (Harness h = H (Box ("D1", 0, 1.5, C ("DragControl")), Box ("D2", 0, 0, C ("DragControlV2", "'lock_Y':true")),
			Box ("D4", 0, -1.5, C ("DragControlV4", "'isSticker':true,'limites':{'coordenadas':[0.2,5,10]}")))) {
			// D1 follows freely, D2 keeps its y, and D4 is dragged 1.5 units right toward its
			// limit.
			h.Run (Drag (0, 1.5, 0.5, 1).Concat (Drag (0, 0, 0.5, 0.7)).Concat (Drag (0, -1.5, 1.5, -1.5)).ToArray ());
			Near (0.5f, 1, 5, "D1");
			Near (0.5f, 0, 5, "D2");
			// 800x1280 is a ratio of 1.6: the x limit is 0.2 + 0.5
			Near (0.7f, -1.5f, 5, "D4");
		}
	}

	[Fact]
	public void FuerzaControlPushes ()
	{
		using (Harness h = H (Box ("Ball", 0, 1.5, C ("Rigidbody")), Box ("Btn", 0, -1.5, C ("FuerzaControl", "'target':'@Ball','dir':[0,3,0],'botonazo':true")))) {
			// The push sets a constant upward velocity of 3. After about a second y is near 1.5 +
			// 3 = 4.5.
			h.Run (Tap (0, -1.5), "wait 1");
			Assert.Equal (new Vector3 (0, 3, 0), Get<Rigidbody> ("Ball").velocity);
			Assert.InRange (Pos ("Ball").y, 4.4f, 4.8f);
		}
	}

	[Fact]
	public void TextureOffsetsAndScales ()
	{
		using (Harness h = H (Box ("Pista", 3, 3, C ("AvanzaPista")),
			Box ("Once", -1, 0, C ("OffsetCtrl", "'ejeU':true,'tipoOffset':'ONCE','vueltasOnce':0.25")),
			Box ("Stop", 1, 0, C ("OffsetCtrl", "'ejeV':true,'scrollSpeed':1,'tipoOffset':'LOOPSTOP'")),
			Box ("OnceV", -3, 3, C ("OffsetCtrl", "'ejeV':true,'auto':true,'tipoOffset':'ONCE','vueltasOnce':0.25")),
			Box ("Escala", 0, -1.5, C ("TextureScaleCtrl", "'ejeU':true,'ejeV':true,'auto':true,'scrollSpeed':1")))) {
			// Once runs a quarter turn on a tap, OnceV on its own. Pista and Escala run by
			// themselves, and Stop starts looping on its tap.
			h.Run (Tap (-1, 0), Tap (1, 0), "wait 1");
			Assert.Equal (new Vector2 (0.25f, 0.25f), Mat ("Once").mainTextureOffset);
			Assert.Equal (new Vector2 (0.25f, 0.25f), Mat ("OnceV").mainTextureOffset);
			Assert.InRange (Mat ("Pista").mainTextureOffset.y, -2.3f, -2.1f);
			Assert.InRange (Mat ("Escala").mainTextureScale.x, 1f, 1.2f);
			// The second tap halts the LOOPSTOP offset, which then holds still through five
			// frames.
			h.Run (Tap (1, 0));
			float v = Mat ("Stop").mainTextureOffset.y;
			Assert.InRange (v, 1f, 1.2f);
			h.Run ("frames 5");
			Assert.Equal (v, Mat ("Stop").mainTextureOffset.y);
			// A third tap sends Stop's offset back near 0. The setters then put the values in
			// directly.
			h.Run (Tap (1, 0), "call Once OffsetCtrl SetOffsetYActual 0.5", "call Escala TextureScaleCtrl SetOffsetXActual 3");
			Assert.InRange (Mat ("Stop").mainTextureOffset.y, 0f, 0.1f);
			Assert.Equal (new Vector2 (0, 0.5f), Mat ("Once").mainTextureOffset);
			Assert.Equal (new Vector2 (3, 0), Mat ("Escala").mainTextureScale);
		}
	}

	[Fact]
	public void VideoSecAndLoadStartScene ()
	{
		// At 10 fps over three preloaded frames numbered from 0. Only the loop flag varies between
		// Once and Loop.
		string video = "'fps':10,'firstImage':'Cuadro0','nDigits':1,'nImages':3,'PreLoadedText':['Cuadro0','Cuadro1','Cuadro2'],'loop':";
		// a sequence whose first frame is numbered 1 plays its nImages frames and loops
		string desde = "'fps':10,'firstImage':'Cuadro1','nDigits':1,'nImages':3,'PreLoadedText':['Cuadro1','Cuadro2','Cuadro3'],'loop':true";
		using (Harness h = H (Box ("Once", -1, 0, C ("VideoSecControl", video + "false")), Box ("Loop", 1, 0, C ("VideoSecControl", video + "true")),
			Box ("Carga", 0, -1.5, C ("LoadStartScene", "'timeToComplete':1")), Box ("Desde", 0, 1.5, C ("VideoSecControl", desde)))) {
			string once = "", loop = "", otro = "";
			// Only changes of the shown texture are recorded, which gives the order of frames over
			// 45 frames.
			for (int i = 0; i < 45; i++) {
				h.Run ("frames 1");
				string a = Mat ("Once")?.mainTexture?.name, b = Mat ("Loop")?.mainTexture?.name, c = Mat ("Desde")?.mainTexture?.name;
				if (a != null && !once.EndsWith (a)) once += a;
				if (b != null && !loop.EndsWith (b)) loop += b;
				if (c != null && !otro.EndsWith (c)) otro += c;
				// After 15 frames the load cutoff is about halfway toward timeToComplete 1.
				if (i == 14) Assert.InRange (Mat ("Carga").GetFloat ("_Cutoff"), 0.45f, 0.55f);
			}
			// Once stops at its last frame, Loop starts over, and Desde goes through its numbers
			// from 1.
			Assert.Equal ("Cuadro0Cuadro1Cuadro2", once);
			Assert.StartsWith ("Cuadro0Cuadro1Cuadro2Cuadro0Cuadro1", loop);
			Assert.StartsWith ("Cuadro1Cuadro2Cuadro3Cuadro1Cuadro2", otro);
			Assert.InRange (Mat ("Carga").GetFloat ("_Cutoff"), 1f, 1.04f);
		}
	}

	/// <summary>
	/// An object counts as shown when both its renderer and its collider are enabled.
	/// </summary>
	static bool[] Shown (params string[] paths) { return paths.Select (p => Get<Renderer> (p).enabled && Get<Collider> (p).enabled).ToArray (); }

	[Fact]
	public void Open3DShowsListed ()
	{
		string parts = "'muestraTrans':['@P0','@P1','@P2'],";
		using (Harness h = H (Box ("P0", -1.2, 1.5), Box ("P1", 0, 1.5), Box ("P2", 1.2, 1.5),
			Box ("B1", -1, -1.5, C ("Open3D", parts + "'indicesMostrar':[1]")), Box ("B2", 1, -1.5, C ("Open3DV2", parts + "'indicesMostrar':[0,2],'toggle':true")))) {
			// Open3D's first tap shows only index 1. Its second tap reverses this and shows the
			// others.
			h.Run (Tap (-1, -1.5));
			Assert.Equal (new[] { false, true, false }, Shown ("P0", "P1", "P2"));
			h.Run (Tap (-1, -1.5));
			Assert.Equal (new[] { true, false, true }, Shown ("P0", "P1", "P2"));
			// Open3DV2 with toggle: two taps bring back the state from before.
			h.Run (Tap (1, -1.5), Tap (1, -1.5));
			Assert.Equal (new[] { false, true, false }, Shown ("P0", "P1", "P2"));
		}
	}

	[Fact]
	public void HabilitadorAndBloqueaBoton ()
	{
		using (Harness h = H (Box ("Cosa", -1, 1.5), Box ("Otra", 0, 1.5), Box ("Dian", 1.2, 1.5),
			Box ("H", -1, 0, C ("Habilitador", "'targets':['@Cosa'],'modoActivacion':'DESACTIVA','botonazo':true")),
			Box ("H2", 3, 3, C ("Habilitador", "'targets':['@Otra'],'desactivarOnTrackLost':true")),
			Box ("B", 1, 0, C ("BloqueaBoton", "'targets':['@Dian'],'restaura':1,'botonazo':true,'targetReady':true")))) {
			// Load runs before Find, so Cosa and Otra are found while they are still active.
			h.Load ();
			GameObject cosa = GameObject.Find ("Cosa"), otra = GameObject.Find ("Otra");
			// DESACTIVA turns Cosa off on a tap, and BloqueaBoton disables Dian's collider.
			h.Run (Tap (-1, 0), Tap (1, 0));
			Assert.False (cosa.activeSelf);
			Assert.False (Get<Collider> ("Dian").enabled);
			// H2 turns Otra off while the track is lost and back on when it returns.
			h.Run (Lost (true), "frames 1");
			Assert.False (otra.activeSelf);
			h.Run (Lost (false), "wait 1");
			Assert.True (otra.activeSelf);
			// After restaura 1 s, Dian's collider is enabled again.
			Assert.True (Get<Collider> ("Dian").enabled);
		}
	}

	[Fact]
	public void SpawningAndExplosion ()
	{
		using (Harness h = H (Box ("Modelo", 3, 3), Box ("Chispa", -3, 3), Box ("Btn", 0, -1.5, C ("InstanciaObjetoV2", "'objeto':'@Modelo','botonazo':true,'SoloUno':true,'pos':[0,2,5],'sca':[2,2,2]")),
			Box ("Casco", 0, 1.5, C ("AudioSource"), C ("ColisionCascos", "'explo':'@Chispa','choque':'@Casco'")),
			Box ("Hoja", -3, -3), Box ("Ins", 3, -3, C ("InstanciaObjeto", "'objeto':'@Hoja'")))) {
			// With SoloUno, two taps still make a single clone at the given position and scale.
			h.Run (Tap (0, -1.5), Tap (0, -1.5));
			GameObject clone = Engine.AllObjects ().Single (g => g.name == "Modelo(Clone)");
			Assert.Equal (new Vector3 (0, 2, 5), clone.transform.position);
			Assert.Equal (new Vector3 (2, 2, 2), clone.transform.localScale);
			// Explota plays the hit sound and puts an explosion clone under Casco, 0.01 up.
			Assert.Contains ("[AudioSource] Casco plays", h.Run ("call Casco ColisionCascos Explota"));
			Assert.Equal (new Vector3 (0, 0.01f, 0), GameObject.Find ("Casco/Chispa(Clone)").transform.localPosition);
			// InstanciaObjeto with no scale given leaves the clone at scale one.
			h.Run ("call Ins InstanciaObjeto Instanciar");
			Assert.Equal (Vector3.one, GameObject.Find ("Hoja(Clone)").transform.localScale);
		}
	}

	[Fact]
	public void ParticlesControls ()
	{
		string v2 = "'botonazo':true,'particleSys':['@{0}'],'accionParticulas':'{1}'";
		using (Harness h = H (Box ("E1", -1, 0, C ("ParticleEmitter", "'emit':false"), C ("ParticlesControl", "'particleSys':['@E1'],'botonazo':true,'muestra':true,'duracion':1")),
			Box ("E2", 1, 0, C ("ParticleEmitter", "'emit':false"), C ("ParticlesControl", "'particleSys':['@E2'],'iniTime':0.5,'duracion':0.5")),
			Box ("S1", -1.2, -1.5, C ("ParticleSystem", "'playOnAwake':false"), C ("ParticlesControlV2", string.Format (v2, "S1", "SWICHEA"))),
			Box ("S2", 0, -1.5, C ("ParticleSystem"), C ("ParticlesControlV2", string.Format (v2, "S2", "DETIENE"))),
			Box ("S3", 1.2, -1.5, C ("ParticleSystem", "'playOnAwake':false"), C ("ParticlesControlV2", string.Format (v2, "S3", "DISPARA") + ",'duracion':0.5")),
			Box ("S4", 3, 3, C ("ParticleSystem", "'playOnAwake':false"), C ("ParticlesControlV2", "'particleSys':['@S4'],'iniTime':0.2,'duracion':0.3")))) {
			// E1 and E2 use the old ParticleEmitter's emit flag, and the S objects use
			// ParticleSystem.
			Func<string, bool> emits = p => Get<ParticleEmitter> (p).emit, plays = p => Get<ParticleSystem> (p).isPlaying;
			// A tap makes E1 emit for duracion 1. E2 has not reached its iniTime of 0.5 yet.
			h.Run (Tap (-1, 0), "wait 0.2");
			Assert.True (emits ("E1") && !emits ("E2"));
			// the automatic S4 plays from 0.2 s to 0.5 s, then stays stopped
			Assert.Contains ("S4 stops", h.Run ("wait 0.4"));
			Assert.True (emits ("E2"));
			// At 1.2 s both emitters are off. The taps then toggle S1 on, stop S2, and fire S3 for
			// 0.5 s.
			h.Run ("wait 0.6", Tap (-1.2, -1.5), Tap (0, -1.5), Tap (1.2, -1.5));
			Assert.False (emits ("E1") || emits ("E2"));
			Assert.Equal (new[] { true, false, true }, new[] { "S1", "S2", "S3" }.Select (plays));
			// A second tap toggles S1 off. S3 has ended after its 0.5 s, and S4 logs nothing more.
			h.Run (Tap (-1.2, -1.5), "wait 0.5");
			Assert.False (plays ("S1") || plays ("S3"));
			Assert.DoesNotContain ("S4", h.Run ("frames 2"));
		}
	}

	[Fact]
	public void LinksFormsAndTexts ()
	{
		string form = "'url':'http://r.test/form','animacionSi':'@Si','animacionNo':'@No','names':['nombre'],'values':['Ana']";
		using (Harness h = H (Animated ("Si", 3, 3, "RunAnimationV3"), Animated ("No", -3, 3, "RunAnimationV3"),
			Box ("F1", -1, 0, C ("FormsControl", form + ",'rtnText':'OK','addID':true")), Box ("F2", 1, 0, C ("FormsControl", form + ",'rtnText':'Gracias'")),
			Box ("T1", -1, -1.5, C ("TextMesh"), C ("TextControl", "'target':'@T1','TextoLocal':['Hola']")),
			Box ("T2", 1, -1.5, C ("TextMesh"), C ("TextControl", "'target':'@T2','cloudText':true,'url':'http://r.test/texto','names':['pide'],'values':['texto']")),
			Box ("U1", -1, 1.5, C ("OpenUrlV2", "'url':'http://r.test/nota','cameraName':'Nada'")), Box ("U2", 1, 1.5, C ("OpenSocial", "'url':'http://s.test/pagina'")))) {
			// The server is started after the scene is built. It serves the cloud text that T2
			// requests.
			h.WithServer ().ServerFile ("files/texto", "Bienvenida");
			// F1's form gets its expected reply, OK, and plays animacionSi.
			h.Run (Tap (-1, 0), "wait 0.2");
			Assert.True (Playing ("Si") && !Playing ("No"));
			// F2 expects Gracias and plays animacionNo. The other taps set the texts and log the
			// opened URLs.
			string log = h.Run (Tap (1, 0), Tap (-1, -1.5), Tap (1, -1.5), Tap (-1, 1.5), Tap (1, 1.5), "wait 0.2");
			Assert.True (Playing ("No"));
			string[] forms = File.ReadAllLines (Path.Combine (h.ServerDir, "forms.txt"));
			// addID puts a PhoneID in front of the form fields.
			Assert.Matches ("PhoneID=.*nombre=Ana", forms [0]);
			Assert.Equal ("Hola Bienvenida", Get<TextMesh> ("T1").text + " " + Get<TextMesh> ("T2").text);
			Assert.Contains ("[Application.OpenURL] http://r.test/nota", log);
			Assert.Contains ("[Application.OpenURL] http://s.test/pagina", log);
			h.Run ("call F1 FormsControl SendForm", "wait 0.2");
			// SendForm posts the same fields directly, with the PhoneID as the first field.
			Assert.Matches ("form PhoneID=[^&]*&nombre=Ana$", File.ReadAllLines (Path.Combine (h.ServerDir, "forms.txt")).Last ());
		}
	}

	[Fact]
	public void AnalyticsEvents ()
	{
		using (Harness h = H (Box ("Sdk", 3, 3, C ("UnityAnalyticsIntegration")), Box ("Ini", -3, 3, C ("EventoAnalytics", "'accion':'INICIO','nomEvent':'Abre'")),
			Box ("Toca", 0, 0, C ("EventoAnalytics", "'accion':'BOTONAZO','nomEvent':'Toca'")))) {
			// The SDK starts on the first frame, INICIO logs Abre, and the tap logs Toca.
			Assert.Contains ("[Analytics] SDK started", h.Run ("frames 1", Tap (0, 0)));
			string[] lines = File.ReadAllLines (Path.Combine (h.DataDir, "analytics.txt"));
			// Each line of the log file begins with the event name, followed by a tab.
			Assert.Equal (new[] { "StartSDK", "Abre", "Toca" }, lines.Select (l => l.Split ('\t') [0]));
			// The BOTONAZO event carries its own name set to true and a UserID.
			Assert.Contains ("\"Toca\":true,\"UserID\":", lines [2]);
		}
	}

	[Fact]
	public void RenderQueueAndCameras ()
	{
		using (Harness h = H (Box ("R", 3, 3, C ("MeshRenderer", "'materials':['A','B','C']"), C ("SetRenderQueue", "'m_queues':[3000,3100]")),
			Box ("Mira", 5, 0, C ("CameraPos", "'camara':'@ARCamera'")), Box ("Rot", -3, 3, C ("Camera"), C ("CameraRotate")))) {
			// On the first frame CameraPos logs a line that reads just "45", and CameraRotate sets
			// Rot's projection once.
			string log = h.Run ("frames 1");
			Assert.Contains ("45", log.Split ('\n'));
			Assert.Single (log.Split ('\n').Where (l => l.StartsWith ("[Camera] Rot projection set")));
			// the second row of the flipped projection is negative
			Assert.Matches (@"\n0\.00000\t-\d", h.Run ("print Rot Camera projectionMatrix"));
			// Stopping the ObjectTracker makes the next frame start it again without setting the
			// projection again.
			TrackerManager.Instance.GetTracker<ObjectTracker> ().Stop ();
			log = h.Run ("frames 1");
			Assert.Contains ("ObjectTracker started", log);
			Assert.DoesNotContain ("projection set", log);
			// Only the first two materials get the listed queues. The third keeps 2000, Unity's
			// default Geometry queue.
			Assert.Equal (new[] { 3000, 3100, 2000 }, Get<Renderer> ("R").materials.Select (m => m.renderQueue));
		}
	}
}
