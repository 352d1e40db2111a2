/*
 * Plays whole levels through the host to check the game's rules on throwing, turns, scoring, lost
 * balls and sounds. Each test loads a level, throws through aimed drags or places balls by hand,
 * then runs frames and reads the game manager, the shown text and the saved scores. A few steps
 * are shared: JackAndBowl sets up a jack and a player's bowl, and OutOfBalls lets placed balls be
 * counted and then ends the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Lists the clip names of every AudioSource on the object, in component order, so a test can
    /// check which sounds were added and in what order.
    /// </summary>
    static string[] Clips(GameObject g) => g.GetComponents<AudioSource>().Select(a => a.clip.name).ToArray();

    [Fact]
    public void PlayerThrowsTheJackThenABowl()
    {
        // The character chosen here is what the expected throw sound below depends on.
        PlayerPrefs.SetInt("_playerCharacter", 2);
        Load("lvl0");
        // A short drag still pushes forward with 6 * 330.
        Host.Throw(0, 10);
        GameObject jack = Ball("jack");
        Assert.Equal("Jack", jack.name);
        // Throwing the jack uses none of the player's three balls, and the shot clock does not
        // start yet.
        Assert.Equal(3, Gm.playerBalls);
        Assert.False(Gm.timerStarted);
        // One fixed step of Rigidbody.Step with mass 1 turns the force into velocity, force times
        // step, and then drag scales it by 1 - drag * step.
        Assert.Equal(6 * 330 * Engine.step * (1 - Host.ballDrag * Engine.step), jack.GetComponent<Rigidbody>().velocity.z, 3);
        Assert.Equal("Dede throw", GameObject.Find("EventSystem").GetComponent<AudioSource>().clip.name);
        Settle();
        ThrowAt(0, -175);
        Assert.Equal("PlayerBall", Ball("balls").name);
        Assert.Equal(2, Gm.playerBalls);
    }

    [Fact]
    public void ShotClockThrowsForThePlayerAtZero()
    {
        Load("lvl0");
        // The player presses for the jack and holds it too long.
        Zone.isOverThrowZone();
        Input.SetMouse(new Vector3(Screen.width / 2f, 100, 0), true);
        Zone.spawnBall();
        // After 490 frames the held jack is still kinematic; within 20 more the clock has released
        // it, so it is moving or has force pending.
        Host.Frame(490);
        Assert.True(Ball("jack").GetComponent<Rigidbody>().isKinematic);
        Host.Frame(20);
        Assert.False(Ball("jack").GetComponent<Rigidbody>().IsSleeping());
        Assert.True(Zone.isJackThrown);
        Assert.Equal(3, Gm.playerBalls);
    }

    [Fact]
    public void ShotClockRunsOnlyOnThePlayersTurn()
    {
        Load("lvl0");
        Gm.playersTurn = false;
        Host.Frame(100);
        Assert.Equal(10, Gm.timeToShoot);
        Gm.playersTurn = true;
        Host.Frame(50);
        // From 10, the 50 frames should bring the clock to about 9, compared to one decimal place.
        Assert.Equal(9, Gm.timeToShoot, 1);
    }

    /// <summary>
    /// The jack lies at z -180 and the player's bowl 5 units short of it; the computer has no bowl
    /// down yet.
    /// </summary>
    static void JackAndBowl()
    {
        Load("lvl0");
        ThrowAt(0, -180);
        Settle();
        // No bowl lies yet, so the player goes on.
        Assert.True(Gm.playersTurn);
        ThrowAt(0, -175);
        Settle();
    }

    [Fact]
    public void TurnPassesWhenTheComputersSideLiesFarther()
    {
        JackAndBowl();
        Assert.False(Gm.playersTurn);
        Assert.Equal("CPU's turn", Shown);
    }

    [Fact]
    public void ComputerBowlsAtTheJackAfterItsDelay()
    {
        PlayerPrefs.SetInt("_CPUCharacter", 1);
        JackAndBowl();
        // The computer waits: no ball after 140 frames, one within 20 more.
        Host.Frame(140);
        Assert.Null(Ball("cpuBall"));
        Host.Frame(20);
        Assert.Equal("CPUball", Ball("cpuBall").name);
        Assert.Equal(2, Gm.cpuBalls);
        Assert.Equal("Josette throw", GameObject.Find("EventSystem").GetComponent<AudioSource>().clip.name);
        Settle();
        // The computer's settled bowl must lie within 6 units of the jack.
        Assert.InRange(Vector3.Distance(Ball("cpuBall").transform.position, Ball("jack").transform.position), 0, 6);
    }

    [Fact]
    public void ComputerThrowsTheJackWhenNoneWasThrown()
    {
        Load("lvl0");
        Gm.playersTurn = false;
        Host.Frame(160);
        Assert.Equal("Jack", Ball("jack").name);
        Assert.Equal(3, Gm.cpuBalls);
    }

    [Fact]
    public void WholeEndIsScoredAndPauses()
    {
        Load("lvl0");
        // Plays at most 50000 steps until the pause menu shows. When the player may throw, the
        // first throw lands at z -180 and later throws 3 units past the jack along z; otherwise a
        // frame runs.
        for (int i = 0; i < 50000 && !panelsController._instance.pauseMenu.activeSelf; i++)
        {
            if (Gm.playersTurn && Gm.timerStarted && GameObject.Find("Canvas/canThrowZone") != null)
                ThrowAt(0, Ball("jack") == null ? -180 : Ball("jack").transform.position.z + 3);
            else Host.Frame();
        }
        Assert.Equal(0, Time.timeScale);
        int player = PlayerPrefs.GetInt("_gamePlayerScore"), cpu = PlayerPrefs.GetInt("_gameCPUScore");
        // Only the scoring side is announced, so the expected text depends on which saved score is
        // above zero.
        Assert.Equal(player > 0 ? "Player scores " + player : "CPU scores " + cpu, Shown);
        Assert.Equal(0, Gm.playerBalls + Gm.cpuBalls);
    }

    // The placed balls start, then both sides have thrown all.
    static void OutOfBalls()
    {
        Host.Frame();
        Gm.playerBalls = Gm.cpuBalls = 0;
        Host.Frame();
    }

    /// <summary>
    /// Jack at (0, -180): player bowls lie 1, 2 and 10 away, the computer's best lies 3 away. Two
    /// player bowls beat 3, so the player scores 2.
    /// </summary>
    [Fact]
    public void EndScoresEachBowlNearerThanTheOtherSidesBest()
    {
        Load("lvl0");
        Place(Zone.jackPrefab, 0, -180);
        Place(Zone.ballPrefab, 1, -180);
        Place(Zone.ballPrefab, 0, -178);
        Place(Zone.ballPrefab, 0, -170);
        Place(Zone.CPUBallPrefab, 3, -180);
        OutOfBalls();
        Assert.Equal("Player scores 2", Shown);
        Assert.Equal(2, PlayerPrefs.GetInt("_gamePlayerScore"));
        Assert.True(panelsController._instance.pauseMenu.activeSelf);

        // Here the computer's bowl lies 1 away and the player's 2 away, so the computer scores 1
        // and its saved 4 becomes 5.
        PlayerPrefs.SetInt("_gameCPUScore", 4);
        Load("lvl0");
        Place(Zone.jackPrefab, 0, -180);
        Place(Zone.CPUBallPrefab, 0, -181);
        Place(Zone.ballPrefab, 0, -178);
        OutOfBalls();
        Assert.Equal("CPU scores 1", Shown);
        Assert.Equal(5, PlayerPrefs.GetInt("_gameCPUScore"));
    }

    [Fact]
    public void TurnGoesToTheSideFartherFromTheJackWithBallsLeft()
    {
        Load("lvl0");
        Place(Zone.jackPrefab, 0, -180);
        Gm.playersTurn = false;
        Host.Frame();
        Assert.False(Gm.playersTurn);
        // A player bowl 10 from the jack against no computer bowl leaves the turn with the
        // computer.
        Place(Zone.ballPrefab, 0, -170);
        Host.Frame();
        Assert.False(Gm.playersTurn);
        // Now the computer lies 5 away and the player 10 away, so the farther player takes the
        // turn.
        Place(Zone.CPUBallPrefab, 0, -175);
        Host.Frame();
        Assert.True(Gm.playersTurn);
        // With no balls left the player loses the turn even though it lies farther.
        Gm.playerBalls = 0;
        Host.Frame();
        Assert.False(Gm.playersTurn);
    }

    [Fact]
    public void JackTooNearABorderIsThrownAgain()
    {
        Load("lvl0");
        // A jack stopping at z -43 counts as too near a border and is removed for a rethrow.
        ThrowAt(0, -43);
        Settle();
        Assert.Null(Ball("jack"));
        Assert.Equal("Jack too near borders", Shown);
        ThrowAt(0, -180);
        Assert.Equal("Jack", Ball("jack").name);
    }

    [Fact]
    public void LostJackIsThrownAgain()
    {
        Load("lvl0");
        ThrowAt(0, -180);
        // Carried past the top border onto the terrain.
        Ball("jack").transform.position = new Vector3(0, 0, -20);
        Host.Frame(3);
        Assert.Null(Ball("jack"));
        Assert.Equal("Out of bound", Shown);
        ThrowAt(0, -180);
        Assert.Equal("Jack", Ball("jack").name);
    }

    [Fact]
    public void ComputerPlaysOnAfterLosingARollingBowl()
    {
        JackAndBowl();
        // By now the computer has thrown, leaving 2 balls; losing that bowl in flight must not
        // stall it, and its next throw leaves 1.
        Host.Frame(165);
        Ball("cpuBall").transform.position = new Vector3(0, 0, -20);
        Host.Frame(3);
        Assert.Null(Ball("cpuBall"));
        Host.Frame(300);
        Assert.Equal(1, Gm.cpuBalls);
    }

    [Fact]
    public void BallStoppingOffTheFloorIsOutOfBound()
    {
        Load("lvl0");
        // With contact reporting cleared the jack never touches the floor, so when it stops it is
        // judged out of bound.
        Engine.reportContacts = null;
        ThrowAt(0, -180);
        Settle();
        Assert.Null(Ball("jack"));
        Assert.Equal("Out of bound", Shown);
    }

    [Fact]
    public void BorderSendsTheBallBackAlongTheReflection()
    {
        Load("lvl0");
        ThrowAt(-60, -150);
        Rigidbody body = Ball("jack").GetComponent<Rigidbody>();
        Vector3 before = body.velocity;
        // Runs frames while the jack still moves toward negative x, keeping the last velocity
        // before the bounce.
        for (int i = 0; i < 1000 && body.velocity.x < 0; i++)
        {
            before = body.velocity;
            Host.Frame();
        }
        // After the border, y and z are kept and x becomes 1 minus the incoming x; an incoming x
        // of -5 gives 6.
        Assert.Equal(new Vector3(1 - before.x, before.y, before.z), body.velocity);
        Assert.Contains("ball_hit_wood", Clips(Ball("jack")));
    }

    [Fact]
    public void BallsSoundOnLandingRollingAndHits()
    {
        Load("lvl0");
        ThrowAt(0, -180);
        GameObject jack = Ball("jack");
        Assert.Equal(new[] { "ball_hit_floor", "ball_rolling" }, Clips(jack));
        AudioSource rolling = jack.GetComponents<AudioSource>()[1];
        // A hit from a computer ball adds the hard-hit sound, and the rolling sound is gone by the
        // next frame.
        jack.SendMessage("OnCollisionEnter", new Collision(Zone.CPUBallPrefab, new ContactPoint()));
        Assert.Equal("ball_hardhit", Clips(jack).Last());
        Host.Frame();
        Assert.True(rolling == null);
        Settle();

        ThrowAt(0, -170);
        GameObject ball = Ball("balls");
        rolling = ball.GetComponents<AudioSource>()[1];
        Host.Frame();
        // The rolling volume is 0.3 at speed, falls to 0.15 below a speed of 2, and the source
        // goes below a speed of 1.
        Assert.Equal(0.3f, rolling.volume);
        for (int i = 0; i < 2000 && ball.GetComponent<Rigidbody>().velocity.magnitude >= 2; i++) Host.Frame();
        Host.Frame();
        Assert.Equal(0.15f, rolling.volume);
        for (int i = 0; i < 2000 && ball.GetComponent<Rigidbody>().velocity.magnitude >= 1; i++) Host.Frame();
        Host.Frame();
        Assert.True(rolling == null);
        // A hit from a player ball adds the low-hit sound instead.
        ball.SendMessage("OnCollisionEnter", new Collision(Zone.ballPrefab, new ContactPoint()));
        Assert.Equal("ball_lowhit", Clips(ball).Last());
    }

    [Fact]
    public void MutedBallsAndThrowsMakeNoSound()
    {
        muteController.sfxMuteActive = true;
        Load("lvl0");
        ThrowAt(0, -180);
        Assert.Empty(Clips(Ball("jack")));
        Assert.Empty(Clips(GameObject.Find("EventSystem")));
    }
}
