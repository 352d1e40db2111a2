using UnityEngine;

/// <summary>
/// Runs character_select's alert; buttonsController closes it through the static field.
/// </summary>
public class characterSelectController : MonoBehaviour
{
    public static GameObject alertWindow;

    void Start()
    {
        // Taken while still visible, since Find doesn't see hidden objects.
        alertWindow = GameObject.Find("Canvas/alertWindow");
        alertWindow.SetActive(false);
    }
}
