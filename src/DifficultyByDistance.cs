/*
 * DifficultyByDistance (in progress).
 */
using UnityEngine;

public class DifficultyByDistance
{
}
