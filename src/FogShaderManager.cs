/*
 * FogShaderManager (in progress).
 */
using UnityEngine;

public class FogShaderManager : MonoBehaviorSingleton<FogShaderManager>
{
}
