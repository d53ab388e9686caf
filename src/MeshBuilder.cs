/*
 * MeshBuilder (in progress).
 */
using UnityEngine;

public class MeshBuilder
{
}
