using UnityEngine;

public class CustomHelper
{
    /// <summary>
    /// Seconds as minutes:seconds, for example 125 gives "02:05".
    /// </summary>
    public static string GetElapsedTime(float seconds)
    {
        int minutes = (int)(seconds / 60);
        int rest = (int)(seconds % 60);
        return minutes.ToString("00") + ":" + rest.ToString("00");
    }

    /// <summary>
    /// Turns every MeshRenderer of the object and its children on or off.
    /// </summary>
    public static void SetMeshRenderers(GameObject target, bool enabled)
    {
        MeshRenderer[] renderers = target.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = enabled;
        }
    }
}
