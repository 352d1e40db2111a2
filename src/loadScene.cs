using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the EventSystem object; the menus' scene switches go through ls.
/// </summary>
public class loadScene : MonoBehaviour
{
    public void ls(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
