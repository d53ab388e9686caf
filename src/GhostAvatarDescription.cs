/*
 * Holds a ghost's character id and equipped item ids, and converts them to a string dictionary and
 * back from a hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GhostAvatarDescription
{
	public int characterId;
	
	public int hat;
	public int scarf;
	public	int snowboard;
	public	int snowmobile;
	public	int jetpack;
	public	int bird;
	
	/// <summary>
	/// The two rubber-banding speeds are neither written by Serialize nor read by Deserialize, so
	/// they keep whatever value they already had.
	/// </summary>
	public RubberBandingSpeed speedBehindPlayer;
	public RubberBandingSpeed speedAheadPlayer;
	
	public GhostAvatarDescription() {}
	
	public GhostAvatarDescription( Hashtable ht )
	{
		Deserialize( ht );
	}
	
	public Dictionary<string, string> Serialize()
	{
		var data = new Dictionary<string, string>();
		
		MiniJSONUtils.SetInt32( data, "characterId", characterId );
		MiniJSONUtils.SetInt32( data, "hat", hat );
		MiniJSONUtils.SetInt32( data, "scarf", scarf );
		MiniJSONUtils.SetInt32( data, "snowboard", snowboard );
		MiniJSONUtils.SetInt32( data, "snowmobile", snowmobile );
		MiniJSONUtils.SetInt32( data, "jetpack", jetpack );
		MiniJSONUtils.SetInt32( data, "bird", bird );
		
		return data;
	}
	
	public void Deserialize( Hashtable ht )
	{
		// Each key is read with 0 passed as the fallback value.
		characterId = MiniJSONUtils.GetInt32( ht, "characterId", 0 );
		hat = MiniJSONUtils.GetInt32( ht, "hat", 0 );
		scarf = MiniJSONUtils.GetInt32( ht, "scarf", 0 );
		snowboard = MiniJSONUtils.GetInt32( ht, "snowboard", 0 );
		snowmobile = MiniJSONUtils.GetInt32( ht, "snowmobile", 0 );
		jetpack = MiniJSONUtils.GetInt32( ht, "jetpack", 0 );
		bird = MiniJSONUtils.GetInt32( ht, "bird", 0 );
	}
}
