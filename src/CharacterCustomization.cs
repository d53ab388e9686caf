/*
 * Plain data holder that groups the prefabs and textures for a character's body, head and each
 * accessory; it has no behaviour, and unset fields stay null.
 */
using UnityEngine;

public class CharacterCustomization {

	//info for the texture
	public Texture characterTexture;
	
	//prefabs
	public GameObject bodyPrefab;
	public GameObject headPrefab;
	
	public GameObject snowboardPrefab;
	public Texture snowboardSkin;
	
	public GameObject scarfPrefab;
	public Texture scarfSkin;
	public GameObject hatPrefab;
	public Texture hatSkin;
	
	public GameObject snowmobilePrefab;
	public Texture snowmobileSkin;
	
	public GameObject jetpackPrefab;
	public Texture jetpackSkin;
	
	public GameObject birdPrefab;
	public Texture birdSkin;
};
