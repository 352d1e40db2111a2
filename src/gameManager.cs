using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs an end in a level: whose turn it is, the player's 10-second shot clock, and the points once
/// both sides have thrown all their balls.
/// </summary>
public class gameManager : MonoBehaviour
{
    public static gameManager _instance;

    // The player opens each end.
    public bool playersTurn = true;
    public int playerBalls = 3;
    public int cpuBalls = 3;
    public GameObject whosTurnTxt;
    public float timeToShoot = 10;
    public bool timerStarted;
    public bool whosTurnShown;

    bool endScored;
    static readonly string[] ballTags = { "jack", "balls", "cpuBall" };

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (!fieldAtRest()) return;
        // A lost ball never reports a stop, so the still field is checked here too.
        checkTurns();
        if (!playersTurn || playerBalls == 0) return;
        // The clock starts again each time the field comes to rest on the player's turn.
        if (!timerStarted)
        {
            timerStarted = true;
            return;
        }
        timeToShoot -= Time.deltaTime;
        if (timeToShoot <= 0)
        {
            GameObject.Find("Canvas/canThrowZone").GetComponent<ThrowBall>().throwBallTimerZero();
        }
    }

    public void StopTimerShoot()
    {
        timerStarted = false;
        timeToShoot = 10;
    }

    /// <summary>
    /// Called by every stopped ball. Once all is still, the side whose nearest bowl lies farther
    /// from the jack plays, or the end is scored when both sides are out of balls.
    /// </summary>
    public void checkTurns()
    {
        if (!fieldAtRest()) return;
        GameObject jack = GameObject.FindGameObjectWithTag("jack");
        List<float> player = distances("balls", jack);
        List<float> cpu = distances("cpuBall", jack);
        if (playerBalls == 0 && cpuBalls == 0)
        {
            scoreEnd(player, cpu);
            return;
        }
        // Until a bowl lies by the jack the turn stays where it is.
        if (player.Count + cpu.Count > 0 && nearest(player) != nearest(cpu))
        {
            playersTurn = nearest(player) > nearest(cpu);
        }
        // A side with no balls left hands the turn to the other.
        if (playersTurn && playerBalls == 0) playersTurn = false;
        else if (!playersTurn && cpuBalls == 0) playersTurn = true;
    }

    public void changingTurns()
    {
        if (whosTurnShown) return;
        whosTurnShown = true;
        show(playersTurn ? "Your turn" : "CPU's turn");
    }

    // The side with the bowl nearest the jack scores each of its bowls nearer than the other side's best.
    void scoreEnd(List<float> player, List<float> cpu)
    {
        if (endScored) return;
        endScored = true;
        bool playerWins = nearest(player) < nearest(cpu);
        float otherBest = nearest(playerWins ? cpu : player);
        int points = (playerWins ? player : cpu).Count(d => d < otherBest);
        string key = playerWins ? "_gamePlayerScore" : "_gameCPUScore";
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + points);
        show((playerWins ? "Player" : "CPU") + " scores " + points);
        GameObject.Find("EventSystem").GetComponent<buttonsController>().openPauseMenu();
    }

    void show(string text)
    {
        whosTurnTxt.GetComponent<Text>().text = text;
        whosTurnTxt.GetComponent<Animator>().enabled = true;
        whosTurnTxt.GetComponent<Animator>().Play(0);
    }

    // Still: every ball asleep, none with a throw's force still waiting for the physics step.
    bool fieldAtRest()
    {
        return ballTags.All(tag => GameObject.FindGameObjectsWithTag(tag).All(b => b.GetComponent<Rigidbody>().IsSleeping()));
    }

    // A ball held for aiming is kinematic and not yet on the field.
    List<float> distances(string tag, GameObject jack)
    {
        if (jack == null) return new List<float>();
        return GameObject.FindGameObjectsWithTag(tag).Where(b => !b.GetComponent<Rigidbody>().isKinematic)
            .Select(b => Vector3.Distance(b.transform.position, jack.transform.position)).ToList();
    }

    static float nearest(List<float> distances)
    {
        return distances.Count > 0 ? distances.Min() : float.MaxValue;
    }
}
