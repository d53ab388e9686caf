/*
 * Paints blood on the player's material by copying rectangles from a full blood texture into a
 * runtime texture bound to _BloodTex. Each BloodSection is a named rectangle.
 * InitializeCoordinateMap scales the sections to the texture and groups them by name, and
 * BleedMember reveals sections and removes them so none is drawn twice. The runtime texture and
 * pixel buffers are static, so all instances share them. Changes are batched and uploaded by
 * Flush, which Update calls when dirty; Reset clears the drawing and refills every group.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class PlayerBloodTexture : MonoBehaviour
{
    public Texture2D bloodTexture;
	public Material playerMaterial;
	
	#region BloodSection struct
	/// <summary>
	/// A rectangle of the blood texture with y measured from the top edge, plus the body-part name
	/// it belongs to.
	/// </summary>
	protected class BloodSection
	{
		public int x;
		public int y;
		public int w;
		public int h;
		public string name;
		public bool active;
		
		public BloodSection( int x, int y, int w, int h, string name )
		{
			this.x 		= x;
			this.y 		= y;
			this.w 		= w;
			this.h 		= h;
			this.name 	= name;
		}
	}
	#endregion BloodSection struct
#region bloodSectionMap
	/// <summary>
	/// Coordinates use a 2048×2048 layout and are scaled to the real texture in
	/// InitializeCoordinateMap.
	/// </summary>
	protected BloodSection[] sections = new BloodSection[] {
		
        new BloodSection(695, 46, 268, 232, "Head"),
        new BloodSection(368, 7, 240, 185, "Head"),
        new BloodSection(373, 415, 295, 131, "Head"),
        new BloodSection(472, 343, 84, 75, "Head"),
        new BloodSection(331, 203, 167, 143, "Head"),
        new BloodSection(512, 208, 171, 144, "Head"),
        new BloodSection(677, 283, 280, 260, "Head"),
        new BloodSection(72, 300, 265, 236, "Head"),
        new BloodSection(70, 53, 265, 236, "Head"),

        new BloodSection(0,63,68,384, "Head_Back"),
        new BloodSection(965,103,59,338, "Head_Back"),
		new BloodSection(0,530,1024,175,"Spine_Head"),

        new BloodSection(0, 1024, 610, 120, "Hips_Spine"),
        new BloodSection(0, 1135, 305, 250, "Hips_RightUpLeg"),
        new BloodSection(305, 1135, 305, 250, "Hips_LeftUpLeg"),
        new BloodSection(305, 1385, 305, 175, "LeftUpLeg"),
        new BloodSection(0, 1385, 305, 175, "RightUpLeg"),
        new BloodSection(305, 1550, 305, 135, "LeftUpLeg_LeftLeg"),
        new BloodSection(0, 1550, 305, 135, "RightUpLeg_RightLeg"),
        new BloodSection(305, 1685, 305, 165, "LeftLeg"),
        new BloodSection(0, 1685, 305, 165, "RightLeg"),
        new BloodSection(305, 1840, 305, 150, "LeftLeg"),
        new BloodSection(0, 1840, 305, 150, "RightLeg"),
        new BloodSection(615, 1030, 410, 330, "LeftLeg"),
        new BloodSection(680, 1360, 350, 175, "LeftLeg"),
        new BloodSection(610, 1540, 410, 330, "RightLeg"),
        new BloodSection(675, 1875, 350, 175, "RightLeg"),
		new BloodSection(1024,310,1024,35,"Hips_Spine"),

        new BloodSection(1680, 0, 370, 315, "Spine"),
        new BloodSection(1180, 0, 305, 310, "Spine"),
        new BloodSection(1490, 150, 180, 145, "Spine"),
        new BloodSection(1024, 160, 150, 150, "Spine"),
        new BloodSection(1024, 0, 150, 160, "Spine_LeftArm"),
        new BloodSection(1500, 0, 175, 145, "Spine_RightArm"),
        new BloodSection(1390,350,290,185,"Spine_Head"),

        new BloodSection(1687,350,361,40, "Spine_RightArm"),
        new BloodSection(1687,390,361,96, "RightArm"),
        new BloodSection(1687,480,361,55, "RightArm_RightForeArm"),

        new BloodSection(1024,350,362,41, "Spine_LeftArm"),
        new BloodSection(1024,385,361,110, "LeftArm"),
        new BloodSection(1024,488,361,50, "LeftArm_LeftForeArm"),
        new BloodSection(1580,538,391,135, "LeftArm_LeftForeArm"),
        new BloodSection(1580,663,364,360, "LeftForeArm"),
		
		new BloodSection(1100,538,391,135, "RightArm_RightForeArm"),
		new BloodSection(1100,663,364,360, "RightForeArm"),
	};
	#endregion bloodSectionMap
	
	/// <summary>
	/// Sections not yet revealed, grouped by name; BleedMember removes entries and Reset refills
	/// them.
	/// </summary>
	private Dictionary<string, List<BloodSection>> coordinateMap;
	
    /// <summary>
    /// Shared by all instances: the painted texture, a 1×1 fallback, the working buffer and the
    /// source pixels read once.
    /// </summary>
    private static Texture2D blittedBlood = null;
    private static Texture2D emptyBloodTexture = null;
    static Color32[] dstPixels;
    static Color32[] sourcePixels;
    private bool dirty;
	
	private bool canBleed;
	/// <summary>
	/// The BloodSection objects are scaled in place, so this flag stops a second
	/// InitializeCoordinateMap from shrinking them again.
	/// </summary>
	private bool sectionsScaled;
	
	public void Initialize( PlayerAvatar player )
    {
		if (ConfigParams.Instance.UseGore() && player.canBleed)
		{
			// Setup is skipped when a material is set and the current avatar's bleed setting
			// matches the stored one.
			if((playerMaterial != null) && (canBleed == CharHelper.GetAvatar().canBleed))
			{
				// No change
				return;
			}
			
	        canBleed = true;
	
	        if(!bloodTexture)
	        {
	            Debug.LogError("Blood texture not found");
	        }
			
			playerMaterial = player.playerMaterial;
			
			// Buffers are created only once; later calls reuse them and clear the drawing.
			if(!blittedBlood)
	        {
	            blittedBlood = new Texture2D( bloodTexture.width, bloodTexture.height );
	
	            sourcePixels        = bloodTexture.GetPixels32();
	            dstPixels           = new Color32[blittedBlood.width * blittedBlood.height];
	        }
	        else
	        {
	            for ( int i =0; i < dstPixels.Length; i++ )
	                dstPixels[i] = default(Color32);
	        }
	
	        InitializeCoordinateMap();
	
	        Flush();
			
	        if (playerMaterial.HasProperty("_BloodTex"))
			{
				playerMaterial.SetTexture("_BloodTex", blittedBlood);
			}
		}
		else
		{
			// make transparent static texture
			playerMaterial = player.playerMaterial;
			
			// Without gore, or when the player cannot bleed, _BloodTex gets a 1×1 texture with
			// zero alpha so no blood shows.
			canBleed = false;

			if (!emptyBloodTexture)
			{
				emptyBloodTexture = new Texture2D(1, 1);
				emptyBloodTexture.SetPixel(0, 0, new Color32(0, 255, 0, 0) );
				emptyBloodTexture.Apply();
			}
			
	        if (playerMaterial.HasProperty("_BloodTex"))
			{
				playerMaterial.SetTexture("_BloodTex", emptyBloodTexture);
			}
		}
    }
	
	public void OnDestroy()
    {
    }
	
    public void Reset()
    {
		if(canBleed != CharHelper.GetAvatar().canBleed)
		{
			Initialize( CharHelper.GetAvatar() );
		}

        // Groups are refilled from sections that are already scaled, so every body part can bleed
        // again.
        if (coordinateMap != null && canBleed)
        {
            foreach (List<BloodSection> bloodList in coordinateMap.Values)
                bloodList.Clear();

            for (int i = 0; i < sections.Length; i++ )
            {
                coordinateMap[sections[i].name].Add(sections[i]);
            }
			
            for ( int i =0; i < dstPixels.Length; i++ )
                dstPixels[i] = default(Color32);
			
            Flush();
        }
    }

    protected void InitializeCoordinateMap()
    {
        coordinateMap = new Dictionary<string, List<BloodSection>>();

        int texW = bloodTexture.width;
        int texH = bloodTexture.height;

        int baseW = 2048;
        int baseH = 2048;

        for( int i = 0; i < sections.Length; i++ )
        {
            BloodSection section = sections[i];

            if (!coordinateMap.ContainsKey(section.name))
                coordinateMap[section.name] = new List<BloodSection>();

            // Integer scaling: on a 1024-wide texture, x 695 becomes 695 × 1024 / 2048 = 347.
            if (!sectionsScaled)
            {
                section.x = (section.x * texW) / baseW;
                section.y = (section.y * texH) / baseH;
                section.w = (section.w * texW) / baseW;
                section.h = (section.h * texH) / baseH;
            }
            coordinateMap[section.name].Add(section);
        }
        sectionsScaled = true;
    }

    protected void ActivateSection( BloodSection s )
    {
        // Converts the top-based y to the bottom-up rows of GetPixels32; with height 1024, y 20
        // and h 60, the copy starts at row 944.
        ActivateRect(s.x, bloodTexture.height - s.y - s.h, s.w, s.h);
    }

    protected void ActivateRect( int srcX, int srcY, int srcWidth, int srcHeight, bool flush = false )
    {
        if (!blittedBlood)
            return;

        int totalWidth = blittedBlood.width;
        int totalHeight = blittedBlood.height;

        // Clamping keeps the copy inside the texture; srcX 1000 with width 100 on a 1024-wide
        // texture copies only 24 columns.
        srcX        = Mathf.Clamp(srcX, 0, totalWidth);
        srcY        = Mathf.Clamp(srcY, 0, totalHeight);
        srcWidth    = Mathf.Clamp(srcWidth, 0, totalWidth - srcX);
        srcHeight   = Mathf.Clamp(srcHeight, 0, totalHeight - srcY);

        for (int i = srcY; i < srcY + srcHeight; i++)
        {
            // Both buffers have the texture's size, so the offset i × width + srcX addresses the
            // same pixel in each, and blood appears at its own place.
            System.Array.Copy( sourcePixels, (i * totalWidth + srcX), dstPixels, (i * totalWidth + srcX), srcWidth );
        }

        // Without flush, the upload waits for Update, so many rectangles in one frame cost a
        // single Apply.
        if (flush)
            Flush();
        else
            dirty = true;
    }

    protected void Flush()
    {
        if (!blittedBlood)
            return;

        blittedBlood.SetPixels32( dstPixels );
        blittedBlood.Apply();
        dirty = false;
    }

    /// <summary>
    /// Reveals every section and uploads once.
    /// </summary>
    protected void TestAllSections()
    {
        for( int i = 0; i < sections.Length; i++ )
        {
            ActivateSection(sections[i]);
        }

        Flush();
    }

    public void Update()
    {
        if (dirty && canBleed)
            Flush();
    }

    public void BleedMember( string name)
    {
        if(canBleed)
        {
			#region Region Hide

	        if (!coordinateMap.ContainsKey(name))
	            return;
	
	        List<BloodSection> bloodList = coordinateMap[name];
	
	        if (bloodList.Count == 0)
	            return;
	
	        // Names with an underscore reveal their whole group at once and empty it. Other names
	        // reveal one random section per call, so repeated hits spread blood until the group
	        // runs out.
	        if ( name.Contains( "_" ) )
	        {
	            for (int i = 0; i < bloodList.Count; i++)
	            {
	                BloodSection s = bloodList[i];
	                ActivateSection(s);
	            }
	            bloodList.Clear();
	        }
	        else
	        {
	            var nextIndex = Random.Range(0, bloodList.Count);
	            var section = bloodList[nextIndex];
	
	            ActivateSection(section);
	
	            bloodList.Remove(section);
	        }

			#endregion
		}
    }
}
