using UnityEngine;

/// <summary>
/// Runs tournament_select's popups; buttonsController reaches them through the static fields.
/// </summary>
public class tournamentGameManager : MonoBehaviour
{
    // Static fields can't be filled in the Inspector, so both are taken from the scene at Start.
    public static GameObject alertWindow;
    public static GameObject ratingWindow;

    void Start()
    {
        alertWindow = GameObject.Find("Canvas/alertWindow");
        alertWindow.SetActive(false);
        ratingWindow = GameObject.Find("Canvas/ratePanel");
        // The rating prompt is shown until the player has rated or closed it once.
        ratingWindow.SetActive(PlayerPrefs.GetInt("haveRatedGame") == 0);
    }
}
