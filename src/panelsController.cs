using UnityEngine;

/// <summary>
/// Holds the level's panels; buttonsController opens and closes the pause menu through it.
/// </summary>
public class panelsController : MonoBehaviour
{
    public static panelsController _instance;
    public GameObject pauseMenu;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Laid out in the scene, hidden until the game is paused or an end is over.
        pauseMenu.SetActive(false);
    }
}
