/*
 * Draws two side-by-side debug panels, each driving its own GameData. A panel shows a key text
 * field and an Initialize button until its instance exists, then buttons that call Load, Save,
 * ForceWriteToServer and Sync on it.
 */
using UnityEngine;

public class GameDataTest : MonoBehaviour
{
    private const string encrypt = "YOUR_GAME_DATA_KEY";

    private GameData gameData1 = null;
    private GameData gameData2 = null;

    string encryptKey = string.Empty;
    string encryptKey2 = string.Empty;

    void OnGUI()
    {
        GD_GUI(new Rect(10, 10, 512 - 20, 768 - 20), ref gameData1, ref encryptKey);
        GD_GUI(new Rect(512 + 10, 10, 512 - 20, 768 - 20), ref gameData2, ref encryptKey2);
    }

    /// <summary>
    /// The instance and the key are passed by ref, so building the GameData or editing the text
    /// field writes back into the caller's field. Without ref, both would be lost on the next
    /// frame.
    /// </summary>
    private void GD_GUI(Rect r, ref GameData gd, ref string encryptKey )
    {
        GUILayout.BeginArea(r);

        if (gd == null)
        {
            encryptKey = GUILayout.TextField(encryptKey);

            if (GUILayout.Button("Initialize"))
            {
                gd = new GameData(encrypt, encryptKey);
            }
        }
        else
        {
            if (GUILayout.Button("Load"))
            {
                gd.Load();
            }

            if (GUILayout.Button("Save"))
            {
                gd.Save();
            }

            if (GUILayout.Button("Write to Server"))
            {
                gd.ForceWriteToServer(); 
            }

            if (GUILayout.Button("Sync"))
            {
                gd.Sync((GameData.OnWebDataStoreRes)null);
            }            
        }

        GUILayout.EndArea();
    }



}
