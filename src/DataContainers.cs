/*
 * Holds database-style records: overlays, markers, augmentations, and single int or string values.
 * Each record is filled through its constructor, and its public fields can be read directly or
 * through a getter. The first three classes also have printValues, which logs their fields joined
 * by "|".
 */
using UnityEngine;

public class OverlayDataContainer
{
    public int id_Overlay;
    public string overlay;
    public int id_Tipo_Overlay;
    public int version;
    public string posicion;
    public string rotacion;
    public string escala;
    
    /// <summary>
    /// Position, rotation and scale stay as unparsed strings, empty unless given; appVersion
    /// defaults to 1.
    /// </summary>
    public OverlayDataContainer(int v_id_Overlay, string v_overlay, int v_id_Tipo_Overlay, int v_version, string v_pos = "", string v_rot = "", string v_sca = "", int v_AppVersion = 1)
    {
        id_Overlay = v_id_Overlay;
        overlay = v_overlay;
        id_Tipo_Overlay = v_id_Tipo_Overlay;
        version = v_version;
		posicion = v_pos;
		rotacion = v_rot;
		escala = v_sca;
		appVersion = v_AppVersion;
    }

    public int GetVersion()
    {
        return version;
    }
	
	public void printValues()
	{
		Debug.Log(id_Overlay+"|"+overlay+"|"+id_Tipo_Overlay+"|"+version+"|"+posicion+"|"+rotacion+"|"+escala+"|"+appVersion);
	}
	
	public int appVersion;

}

public class MarcadorDataContainer
{
    public int id_Marcador;
    public string marcador;
    public string key_Vuforia;

    public MarcadorDataContainer(int v_id_Marcador, string v_marcador, string v_key_Vuforia)
    {
        id_Marcador = v_id_Marcador;
        marcador = v_marcador;
        key_Vuforia = v_key_Vuforia;
    }

    public int GetID_Marcador()
    {
        return id_Marcador;
    }
	public void printValues()
	{
		Debug.Log(id_Marcador+"|"+marcador+"|"+key_Vuforia);
	}
    
}

public class AumentadoDataContainer
{
    public int id_Aumentado;
    public int id_Publicacion;
    public int id_Cuenta;
    public int id_Marcador;
    public int id_Overlay;
    public int favorito;

    /// <summary>
    /// The parameter order differs from the field order, and the account id comes last. So (1, 2,
    /// 3, 4, 0, 5) sets id_Aumentado 1, id_Publicacion 2, id_Marcador 3, id_Overlay 4, favorito 0
    /// and id_Cuenta 5.
    /// </summary>
    public AumentadoDataContainer(int v_id_Aumentado, int v_id_Publicacion, int v_id_Marcador, int v_id_Overlay, int v_favorito, int v_id_Cuenta)
    {
        id_Aumentado = v_id_Aumentado;
        id_Publicacion = v_id_Publicacion;
        id_Cuenta = v_id_Cuenta;
        id_Marcador = v_id_Marcador;
        id_Overlay = v_id_Overlay;
        favorito = v_favorito;
    }

    public int GetID_Aumendato()
    {
        return id_Aumentado;
    }
    
    public void printValues()
	{
		// Logs in the order aumentado, marcador, overlay, cuenta, publicacion, favorito, which is
		// not the constructor's order.
		Debug.Log(id_Aumentado+"|"+id_Marcador+"|"+id_Overlay+"|"+id_Cuenta+"|"+id_Publicacion+"|"+favorito );
	}
}

/// <summary>
/// Wraps one int, readable through the field or GetIntValue.
/// </summary>
public class IntDataContainer
{
    public int id_Value;
  
    public IntDataContainer(int v_id_Value )
    {
        id_Value = v_id_Value;
    }
    
    public int GetIntValue()
    {
        return id_Value;
    }
}

/// <summary>
/// Wraps one string, readable through the field or GetStrValue.
/// </summary>
public class StrDataContainer
{
    public string str_Value;

    public StrDataContainer(string v_str_Value)
    {
        str_Value = v_str_Value;
    }
    public string GetStrValue()
    {
        return str_Value;
    }

} 
