using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts clean and plays through the example's scenes as the host does.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        muteController.sfxMuteActive = false;
        Input.SetMouse(Vector3.zero, false);
        Host.Register();
    }

    protected static gameManager Gm => gameManager._instance;
    protected static ThrowBall Zone;
    protected static buttonsController Buttons => GameObject.Find("EventSystem").GetComponent<buttonsController>();
    protected static string Active => SceneManager.GetActiveScene().name;
    protected static string Shown => Gm.whosTurnTxt.GetComponent<Text>().text;
    protected static GameObject Ball(string tag) => GameObject.FindGameObjectWithTag(tag);

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame();
        Zone = GameObject.Find("Canvas/canThrowZone")?.GetComponent<ThrowBall>();
    }

    protected static void ThrowAt(float x, float z)
    {
        Vector3 drag = Host.Aim(new Vector3(x, 0, z));
        Host.Throw(drag.x, drag.y);
    }

    // Frames until every ball lies still, then two more for the stops to be reported.
    protected static void Settle()
    {
        for (int i = 0; i < 5000 && Host.ballTags.SelectMany(GameObject.FindGameObjectsWithTag).Any(b => !b.GetComponent<Rigidbody>().IsSleeping()); i++)
            Host.Frame();
        Host.Frame(2);
    }

    // A ball lying where a throw left it.
    protected static GameObject Place(GameObject prefab, float x, float z) =>
        (GameObject)Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity);
}
