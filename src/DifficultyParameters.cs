/*
 * DifficultyParameters (in progress).
 */
using UnityEngine;

public class DifficultyParameters : MonoBehaviorSingleton<DifficultyParameters>
{
}
