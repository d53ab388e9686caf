/*
 * Called by a sound channel when its fade-out is done, or when a music reaches its end.
 */
using UnityEngine;

public delegate void SoundManagerCallback();
