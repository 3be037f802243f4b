using UnityEngine;

/// <summary>
/// Sits on a panel; its back button returns to the panel named here.
/// </summary>
public class Escape : MonoBehaviour
{
    public string panel;

    public void GoBack()
    {
        ScreenManager.SetActive("Canvas", panel);
    }
}
