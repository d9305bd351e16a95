/*
 * A MonoBehaviour that adds the GameSparks platform component to its own GameObject at Start. In
 * preview builds it draws a small label on every GUI pass.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Platforms;

public class GameSparksUnity : MonoBehaviour 
{
    public GameSparksSettings settings;

    void Start()
    {
        gameObject.AddComponent<DefaultPlatform>();
    }

    void OnGUI()
    {
        if (GameSparksSettings.PreviewBuild == true)
        {
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

            GUILayout.BeginVertical();
            // The flexible space pushes the row to the bottom of the full-screen area, and the
            // 10-pixel space indents the label from the left.
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUILayout.Label("GameSparks Preview mode", GUILayout.Width(200), GUILayout.Height(25));
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            GUILayout.EndArea();
        }
    }
}
