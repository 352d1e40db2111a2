// The program's start. Unity can't run here, so this plays the host's part (see Host.cs): from the
// main menu through the buttons' own handlers into the free tournament, one whole end of lvl0, and
// Continue, printing what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Host.Register();
SceneManager.sceneLoaded += scene => Console.WriteLine("Scene: " + scene.name);
// Saved state that scenes outside this code write: the characters, the CPU's handicap, the
// points a tournament match is played to, the player's cash.
PlayerPrefs.SetInt("_playerCharacter", 0);
PlayerPrefs.SetInt("_CPUCharacter", 1);
PlayerPrefs.SetFloat("CPUHandicap", 10);
PlayerPrefs.SetInt("tournamentScore", 13);
PlayerPrefs.SetInt("_cash", 100);

string shown = "";
Dictionary<GameObject, bool> moving = new Dictionary<GameObject, bool>();
Host.onFrame = () =>
{
    Text text = gameManager._instance?.whosTurnTxt?.GetComponent<Text>();
    if (text != null && text.text != shown)
    {
        shown = text.text;
        if (shown != "") Console.WriteLine("  [" + shown + "]");
    }
    foreach (GameObject ball in Host.ballTags.SelectMany(GameObject.FindGameObjectsWithTag))
    {
        bool now = !ball.GetComponent<Rigidbody>().IsSleeping();
        moving.TryGetValue(ball, out bool before);
        if (now && !before)
            Console.WriteLine($"  {ball.name} thrown; balls left: player {gameManager._instance.playerBalls}, CPU {gameManager._instance.cpuBalls}");
        if (before && !now) Console.WriteLine($"  {ball.name} stops at {ball.transform.position}");
        moving[ball] = now;
    }
};
buttonsController buttons() => GameObject.Find("EventSystem").GetComponent<buttonsController>();

SceneManager.LoadScene("main");
Host.Frame();
buttons().loadMainMenu();
Host.Frame();
buttons().lvl0Selected();
Host.Frame();
buttons()._playAfterCharSelection();
Host.Frame();

// The player aims at the jack, a little off; the computer plays its own turns.
GameObject pauseMenu = panelsController._instance.pauseMenu;
for (int frame = 0; frame < 50000 && !pauseMenu.activeSelf; frame++)
{
    GameObject zone = GameObject.Find("Canvas/canThrowZone");
    if (gameManager._instance.playersTurn && gameManager._instance.timerStarted && zone != null && !zone.GetComponent<ThrowBall>().isBallMoving)
    {
        GameObject jack = GameObject.FindGameObjectWithTag("jack");
        Vector3 target = jack == null ? new Vector3(0, 0, -180) : jack.transform.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), 0, UnityEngine.Random.Range(-4f, 3f));
        Vector3 drag = Host.Aim(target);
        Console.WriteLine($"  Player drags {drag.x:F0}, {drag.y:F0} px");
        Host.Throw(drag.x, drag.y);
    }
    else Host.Frame();
}
Console.WriteLine($"Scores: player {PlayerPrefs.GetInt("_gamePlayerScore")}, CPU {PlayerPrefs.GetInt("_gameCPUScore")}; pause menu open: {pauseMenu.activeSelf}");
buttons().continuerGame();
Host.Frame();
