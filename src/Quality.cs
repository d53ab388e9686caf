/*
 * The graphics quality the game runs at, lowest first, so that levels compare in order. ULTRA is
 * only ever picked for the device itself (a SHIELD), never offered in the options.
 */
using UnityEngine;

public enum Quality
{
	LOW,
	STANDARD,
	HIGH,
	ULTRA
}
