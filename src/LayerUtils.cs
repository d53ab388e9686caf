/*
 * LayerUtils (in progress).
 */
using UnityEngine;

public class LayerUtils
{
}
