/*
 * Identifies a skin (a picture of an atlas or a texture loaded on demand) by its id in
 * GUI3DGlobalParameters. None means no picture; the loading screen's three frames have fixed
 * ids, and every other id is given out when a skin is registered, so other values are cast from
 * GUI3DSkin.id.
 */
using UnityEngine;

public enum GUI3DSkinType
{
	None = 0,
	Loading1 = 1,
	Loading2 = 2,
	Loading3 = 3,
}
