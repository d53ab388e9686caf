/* 
  ReflectionUtils
*/

using UnityEngine;

public class ReflectionUtils
{
	
}
