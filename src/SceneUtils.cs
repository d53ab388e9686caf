/*
 * Reports whether the loaded scene's name starts with "InGame".
 */
using UnityEngine;

/*
 * Scene을 좀 더 편하게 이용할 수 있도록..
 */
public class SceneUtils
{
    public static bool IsCurrentSceneInGame()
    {
        return Application.loadedLevelName.StartsWith("InGame");
    }
}
