/*
 * Handles throwing for both sides. The player drags from a throw zone to aim and releases to apply
 * a force; the CPU side gets a ball launched after a delay on an arc computed toward the jack.
 * spawnBall creates the held ball, the jack first and player balls after it. Update pins that ball
 * under the pointer and throws it on release, and throwBallTimerZero throws it randomly when the
 * shot timer runs out. The flags isJackThrown, isBallMoving and ballIsThrown gate each step, and
 * the ball scripts clear them when a ball stops or leaves play.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ThrowBall : MonoBehaviour
{

    public GameObject ballPrefab;
    public GameObject CPUBallPrefab;
    public GameObject jackPrefab;
    /// <summary>
    /// Scales every applied force vector; for example a release vector of (0, 4, 6) becomes (0,
    /// 1320, 1980).
    /// </summary>
    private float maxPower = 330f;
    public float cpuThrowDelay = 3;

    public IEnumerator cpuCoroutine;
    public GameObject ball;
    public bool isJackThrown;
    public Vector3 jackPos;
    public bool isBallMoving;
    public bool mouseOverThrowZone;

    private Vector3 startPos;
    public LineRenderer linerenderer;
    public bool ballIsThrown;

    /// <summary>
    /// Real time of the last CPU start that passed the gate in startCPU, used to space CPU throws
    /// at least cpuThrowDelay seconds apart.
    /// </summary>
    private float lastCPUSpawnTime;
    public bool cpuCoroutineCalled;

    /// <summary>
    /// True from spawnBall until the throw, telling the release and timeout paths that a held ball
    /// exists to count or destroy.
    /// </summary>
    private bool ballSpawned;

    void Start()
    {
        linerenderer = GetComponent<LineRenderer>();
        cpuCoroutine = startCPU();
    }


    void Update()
    {
        if (isJackThrown)
        {
            // Refreshed every frame while the jack is in play, so the random scatter spawnCPUBall
            // writes into jackPos lasts only until the next frame.
            jackPos = GameObject.FindGameObjectWithTag("jack").transform.position;
        }


        if (!gameManager._instance.playersTurn && !isBallMoving && !ballIsThrown)
        {
            // A new coroutine is started every frame while the CPU may throw; the realtime check
            // inside startCPU lets at most one through per cpuThrowDelay window.
            StartCoroutine(startCPU());
        }
        else
        {
            StopCoroutine(startCPU());

        }

        if (gameManager._instance.playerBalls == 0 && gameManager._instance.cpuBalls == 0)
        {
            // Deactivates this object, and so the whole throw zone, once neither side has balls
            // left.
            gameObject.SetActive(false);
        }

        if (gameManager._instance.playersTurn && !isBallMoving)
        {
            if (Input.GetMouseButtonDown(0) && mouseOverThrowZone && ball != null)
            {

                // The aim origin uses the mouse height, is centred horizontally on screen and sits
                // at the ball's depth from the camera, so the world point lands in the ball's
                // plane.
                startPos = Input.mousePosition;
                startPos.z = ball.transform.position.z - Camera.main.transform.position.z;

                startPos.x = Screen.width / 2;

                startPos = Camera.main.ScreenToWorldPoint(startPos);


                linerenderer.SetPosition(0, startPos);

                linerenderer.startWidth = 0.05f;
                linerenderer.endWidth = 2f;

                isBallMoving = false;

            }
            if (Input.GetMouseButton(0) && mouseOverThrowZone && ball !=null)
            {

                Vector3 mpos = Input.mousePosition;
                mpos.z = 100;

                Vector3 mpos2 = Camera.main.ScreenToWorldPoint(mpos);

                // While the button is held the ball is kinematic and pinned to the aim origin so
                // physics cannot move it, and the line runs from the origin to the pointer.
                ball.transform.position = startPos;

                ball.GetComponent<Rigidbody>().isKinematic = true;
                isBallMoving = false;
                linerenderer.SetPosition(1, mpos2);


            }
            if (Input.GetMouseButtonUp(0) && mouseOverThrowZone && ball != null)
            {
				
                mouseOverThrowZone = false;

                linerenderer.SetPosition(0, Vector3.zero);
                linerenderer.SetPosition(1, Vector3.zero);

                ball.GetComponent<Rigidbody>().isKinematic = false;
                Vector3 endPos;
                endPos = Input.mousePosition;
                endPos.z = ball.transform.position.z - Camera.main.transform.position.z;
                endPos = Camera.main.ScreenToWorldPoint(endPos);

                // The drag vector becomes the force: z is replaced by the drag length, y is halved
                // and z is raised to at least 6. For a drag of (2, 8, 0) the length is about 8.25,
                // giving (2, 4, 8.25) and a force of about (660, 1320, 2722).
                Vector3 posDiff = endPos - startPos;
                posDiff.z = posDiff.magnitude;
                posDiff.y = posDiff.y / 2;
                if (posDiff.z < 6)
                {
                    posDiff.z = 6;
                }

                ball.GetComponent<Rigidbody>().AddForce(posDiff * maxPower);
                ball.GetComponent<Rigidbody>().AddTorque(new Vector3(180, 180, 180) * 1000, ForceMode.Force);


                gameManager._instance.StopTimerShoot();
                isBallMoving = true;

				if(ball.name == "Jack")
				{
				isJackThrown = true;
				}
                
                // Only a ball created by spawnBall is counted off, so a release with no fresh
                // spawn leaves playerBalls unchanged.
                if(ballSpawned) { 
                gameManager._instance.playerBalls--;
                ballSpawned = false;
                    }
                oldManThrow(PlayerPrefs.GetInt("_playerCharacter"));
            }

            // With no balls left the zone flag is dropped, so no further press can start a drag
            // this turn.
            if (gameManager._instance.playerBalls == 0)
            {
                mouseOverThrowZone = false;

            }
        }
        // Once the jack lies alone, with no player or CPU balls tagged in the scene, it is removed
        // and rethrown if it stopped within 5 units of the top, left or right border.
        if (GameObject.FindGameObjectWithTag("jack") != null)
        {
            if (GameObject.FindGameObjectsWithTag("balls").Length == 0 && GameObject.FindGameObjectsWithTag("cpuBall").Length == 0)
            {
                GameObject jack = GameObject.FindGameObjectWithTag("jack");


                GameObject topBorder = GameObject.Find("playground/topBorder");
                GameObject leftBorder = GameObject.Find("playground/leftBorder");
                GameObject rightBorder = GameObject.Find("playground/rightBorder");
                GameObject[] borders = { topBorder, leftBorder, rightBorder };

                foreach (GameObject border in borders)
                {


                    // Measures to the nearest point of each border's bounds rather than its
                    // centre, so long borders are checked along their whole length.
                    Vector3 closestPoint = border.GetComponent<Rigidbody>().ClosestPointOnBounds(jack.transform.position);
                    float distance = Vector3.Distance(closestPoint, jack.transform.position);

                    if (distance < 5)
                    {
                        isBallMoving = false;
                        isJackThrown = false;
                        gameManager._instance.whosTurnTxt.GetComponent<Text>().text = "Jack too near borders";
						gameManager._instance.whosTurnTxt.GetComponent<Animator>().enabled = true;
						gameManager._instance.whosTurnTxt.GetComponent<Animator>().Play(0);
                        Destroy(jack);


                    }



                }

            }


        }

    }

    /// <summary>
    /// Entering the zone arms dragging only on the player's turn while nothing is moving.
    /// </summary>
    public void isOverThrowZone()
    {
        if (gameManager._instance.playersTurn && !isBallMoving)
        {

            mouseOverThrowZone = true;


        }

    }

    public void isNotOverThrowZone()
    {

        // While the button is held the flag stays set, so a drag may leave the zone and still be
        // released as a throw.
        if (!Input.GetMouseButton(0))
        {
            mouseOverThrowZone = false;

        }
    }


    /// <summary>
    /// Creates the held ball only while the button is down over the zone during a running shot
    /// timer. The jack spawn adds one to playerBalls so the release decrement cancels it: 4 balls
    /// become 5 on spawn and 4 again after the jack is thrown.
    /// </summary>
    public void spawnBall()
    {

        if (gameManager._instance.playerBalls > 0 && Input.GetMouseButton(0) && gameManager._instance.playersTurn && !isBallMoving && mouseOverThrowZone && gameManager._instance.timerStarted)
        {
            Vector3 spawnPos = new Vector3(0, 33, -298f);
            if (!isJackThrown)
            {
                ballSpawned = true;
                gameManager._instance.playerBalls++;
                ball = (GameObject)Instantiate(jackPrefab, spawnPos, Quaternion.identity);
                ball.transform.SetParent(GameObject.Find("Balls").transform, true);
                ball.name = "Jack";

            }
            else
            {
                ballSpawned = true;

                ball = (GameObject)Instantiate(ballPrefab, spawnPos, Quaternion.identity);
                ball.transform.SetParent(GameObject.Find("Balls").transform, true);
                ball.name = "PlayerBall";
            }


        }
    }

    /// <summary>
    /// Throws automatically when the shot timer expires, replacing any held ball with a new one at
    /// a slightly random spawn point.
    /// </summary>
    public void throwBallTimerZero()
    {
        Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 33, -298);

        if (!isJackThrown)
        {
            if(ballSpawned) { 
            Destroy(ball);
            // A held jack's spawn added a ball that only its release would have taken back.
            gameManager._instance.playerBalls--;
            }


            isBallMoving = false;
            // The increment and decrement cancel, so a timed-out jack throw costs the player no
            // ball.
            gameManager._instance.playerBalls++;
            gameManager._instance.playerBalls--;
            ball = (GameObject)Instantiate(jackPrefab, spawnPos, Quaternion.identity);
            ball.transform.SetParent(GameObject.Find("Balls").transform, true);
            ball.name = "Jack";
        }
        else
        {

            if(ballSpawned) { 
            Destroy(ball);
            }
            isBallMoving = false;
            // A timed-out ball throw always uses up one player ball, whether or not a ball was
            // being held.
            gameManager._instance.playerBalls--;

            ball = (GameObject)Instantiate(ballPrefab, spawnPos, Quaternion.identity);
            ball.transform.SetParent(GameObject.Find("Balls").transform, true);
            ball.name = "PlayerBall";
        }
        mouseOverThrowZone = false;
        linerenderer.SetPosition(0, Vector3.zero);
        linerenderer.SetPosition(1, Vector3.zero);
        Vector3 posDiff;
        // Only the spawn point's type is reused; every part is overwritten. For example x 0.5 and
        // y 4 give (0.5, 4, 6) and a force of (165, 1320, 1980).
        posDiff = spawnPos;
        posDiff.x = UnityEngine.Random.Range(-1f, 1f);
        posDiff.y = UnityEngine.Random.Range(2f, 6f);
        posDiff.z = 6;
        

        ball.GetComponent<Rigidbody>().AddForce(posDiff * maxPower);


        // Resets the shot clock to ten seconds and marks it stopped for the next throw.
        gameManager._instance.timeToShoot = 10f;

        gameManager._instance.timerStarted = false;
        oldManThrow(PlayerPrefs.GetInt("_playerCharacter"));

        if (ballSpawned)
        {
            ballSpawned = false;
        }

        if (ball.name == "Jack")
        {
            isJackThrown = true;
        }

    }

    /// <summary>
    /// Throws for the CPU. If the jack is not down, it throws the jack with a fixed, partly random
    /// force and without changing cpuBalls overall. Otherwise it aims a ball at the jack with a
    /// random horizontal error and one ball is used.
    /// </summary>
    void spawnCPUBall()
    {

        if (gameManager._instance.cpuBalls > 0 && !gameManager._instance.playersTurn && !isBallMoving)
        {
            Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 2, -298);
            if (!isJackThrown)
            {
                gameManager._instance.cpuBalls++;
                ball = (GameObject)Instantiate(jackPrefab, spawnPos, Quaternion.identity);
                ball.transform.SetParent(GameObject.Find("Balls").transform, true);
                ball.name = "Jack";
                isJackThrown = true;
                oldManThrow(PlayerPrefs.GetInt("_CPUCharacter"));
				Vector3 posDiff = new Vector3(UnityEngine.Random.Range(-1f, 1f), 8, UnityEngine.Random.Range(10f, 12f));
				ball.GetComponent<Rigidbody>().AddForce(posDiff * maxPower);
				ball.GetComponent<Rigidbody>().AddTorque(new Vector3(180, 180, 180) * 1000, ForceMode.Force);
				gameManager._instance.cpuBalls--;


            }
            else
            {
                ball = (GameObject)Instantiate(CPUBallPrefab, spawnPos, Quaternion.identity);
                ball.transform.SetParent(GameObject.Find("Balls").transform, true);
                ball.name = "CPUball";

                Vector3 ballpos = ball.transform.position;

                // The error grows with the stored handicap: a handicap of 40 gives 25 * 40 / 100 =
                // 10, so the aim x is picked within 10 units either side of the jack.
                float accuracyRange = 25f*PlayerPrefs.GetFloat("CPUHandicap")/100;


                jackPos.x = UnityEngine.Random.Range(jackPos.x - accuracyRange, jackPos.x + accuracyRange);
                oldManThrow(PlayerPrefs.GetInt("_CPUCharacter"));


                // Sets the velocity directly instead of adding force, so the launch does not
                // depend on the ball's mass.
                ball.GetComponent<Rigidbody>().velocity = BallisticVelocity(jackPos, ballpos, 55f);
                ball.GetComponent<Rigidbody>().AddTorque(new Vector3(180, 180, 180) * 1000, ForceMode.Force);
                gameManager._instance.cpuBalls--;
                cpuCoroutineCalled = false;

            }


        }

    }


    /// <summary>
    /// Returns a launch velocity at the given angle for a drag-free arc from ball to target, using
    /// v = sqrt(range * g / sin(2 * angle)) after correcting the range for the height difference.
    /// For a level target 100 units away at 55 degrees with gravity 9.81, v is about 32.3.
    /// </summary>
    Vector3 BallisticVelocity(Vector3 target, Vector3 ball, float angle)
    {


        Vector3 dir = target - ball;  // get target direction
        float y = dir.y;            // get y axis
        dir.y = 0;                  // get horizontal vector
        float x = dir.magnitude;    // get magnitude of horizontal vector
        float angleRad = angle * Mathf.Deg2Rad;   // convert angle to radians
        dir.y = x * Mathf.Tan(angleRad);    // change the length of the adjacent side into the opposite side
        x += y / Mathf.Tan(angleRad);       // add the opposite side of the target triangle into the adjacent side

        float v = Mathf.Sqrt(x * Physics.gravity.magnitude / Mathf.Sin(2 * angleRad));  // calculate the initial  vel required to hit the target

        Vector3 vel = v * dir.normalized; // set the velocity vector
        // Only the z part is doubled, so for a target straight ahead along z the example above
        // becomes about (0, 26.5, 37.1) instead of (0, 26.5, 18.5).
        vel.z = vel.z * 2;
        return vel;
    }

    /// <summary>
    /// Every call that fails the gate only clears cpuCoroutineCalled. A passing call records the
    /// time and waits cpuThrowDelay before throwing. It then sets isBallMoving and ballIsThrown so
    /// Update starts no more coroutines until a ball script clears them.
    /// </summary>
    public IEnumerator startCPU()
    {
		if(!isBallMoving && !ballIsThrown && !gameManager._instance.playersTurn && !cpuCoroutineCalled && Time.realtimeSinceStartup > lastCPUSpawnTime + cpuThrowDelay)
		{

        lastCPUSpawnTime = Time.realtimeSinceStartup;
        yield return new WaitForSeconds(cpuThrowDelay);


        spawnCPUBall();
        cpuCoroutineCalled = true;
        ballIsThrown = true;
        isBallMoving = true;
		
		}
		else {
            cpuCoroutineCalled = false;
        }

    }

    /// <summary>
    /// Picks a random throw clip from the character's list, where Range's upper bound is exclusive
    /// so every index is valid. It plays the clip through an AudioSource added to the EventSystem
    /// object and removes that source after five seconds.
    /// </summary>
    public void oldManThrow(int characterId)
    {
        int max = characterData._instance.characters[characterId].audioFXThrow.Length;

        if (!muteController.sfxMuteActive)
        {

            AudioSource throwSound = GameObject.Find("EventSystem").AddComponent<AudioSource>();

            throwSound.PlayOneShot(characterData._instance.characters[characterId].audioFXThrow[UnityEngine.Random.Range(0, max)].throwz);
            Destroy(throwSound, 5);
        }
    }

    void OnMouseEnter()
    {

    }



}
