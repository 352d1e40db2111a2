/*
 * Runs on each ball in play and reports its motion to the ThrowBall on the throw zone. While the
 * ball rolls it keeps isBallMoving and ballIsThrown set and hides the zone. When the ball stops,
 * it asks gameManager to check turns and, if the turn changed since the ball spawned and the next
 * side has balls left, to show the change. A ball that stops without touching the floor, or that
 * hits terrain, is removed as out of bounds; borders reflect balls, and floor, roll and hit sounds
 * vary with speed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class bounceBack : MonoBehaviour {

    /// <summary>
    /// Velocity from the last physics step, kept so the border bounce can reflect the speed the
    /// ball had before the contact changed it.
    /// </summary>
    Vector3 velocity;
    ThrowBall throwball;
    public bool isTurnChecked = false;
	 bool changingTurnHasFired = false;
    GameObject tb;

	/// <summary>
	/// Stays true until the ball first comes to rest, after which this ball no longer touches
	/// ThrowBall's movement flags.
	/// </summary>
	bool imMoving = true;
    /// <summary>
    /// Spawn position; the stop check starts only once the ball has left it.
    /// </summary>
    Vector3 pos;
    bool isGrounded = false;

    /// <summary>
    /// Whose turn it was when this ball appeared, compared later to see whether the turn has
    /// passed.
    /// </summary>
    bool playersTurn;

    AudioSource ballRollAudioSource;

 
    void Start () {

        tb = GameObject.Find("Canvas/canThrowZone");
        throwball = GameObject.Find("Canvas/canThrowZone").GetComponent<ThrowBall>();

        pos = transform.position;
        playersTurn = gameManager._instance.playersTurn;

    }
	
	void FixedUpdate () {


        
            velocity = GetComponent<Rigidbody>().velocity;


        // Reset every physics step by a ball still in play and then set again only while it moves;
        // a ball that has stopped leaves ThrowBall's flags to the ball that is moving.
        if (imMoving)
        {
            throwball.isBallMoving = false;
            throwball.ballIsThrown = false;
        }
		  
            // Runs until the first stop, because changingTurnHasFired is set in the same pass that
            // handles the stop.
            if (!changingTurnHasFired && transform.position != pos)
            {

                if (GetComponent<Rigidbody>().velocity.magnitude > 0.1f && imMoving)
                {
                    throwball.isBallMoving = true;
				throwball.ballIsThrown = true;
                    tb.SetActive(false);
                }
                else
                {
                    // A speed of 0.1 or less counts as stopped, so turn checking starts while the
                    // ball may still be creeping.
                    gameManager._instance.checkTurns();
                    if (imMoving)
                    {
                        changingTurnHasFired = true;
                    }

                    imMoving = false;
				   throwball.ballIsThrown = false;
                    tb.SetActive(true);
                    // The turn change is shown only if the side now due to throw still has balls;
                    // otherwise changingTurns is not called.
                    if (!imMoving && changingTurnHasFired &&  gameManager._instance.cpuBalls != 0 && gameManager._instance.playersTurn != playersTurn)
                    {
                        gameManager._instance.whosTurnShown = false;
                        gameManager._instance.changingTurns();
                    }

                    else if (!imMoving && changingTurnHasFired && gameManager._instance.playerBalls != 0 && gameManager._instance.playersTurn != playersTurn)
                    {
                        gameManager._instance.whosTurnShown = false;
                        gameManager._instance.changingTurns();
                    }
                }

            }


        // A ball that came to rest without ever touching the floor is treated as out of bounds.
        if (!isGrounded)
        {
            if (!imMoving)
            {
               outofbound();
            }
        }
    }

    void outofbound()
    {
        throwball.isBallMoving = false;
        // Balls lying still leave this flag alone, so a ball lost while rolling clears it itself.
        throwball.ballIsThrown = false;
        // A ball lost while moving still hides the throw zone; it comes back as when a ball stops.
        tb.SetActive(true);
        // Losing the jack clears isJackThrown so the jack is thrown again; losing another ball
        // leaves the flag set.
        if (throwball.isJackThrown)
        {
            if(tag == "jack") { 
            throwball.isJackThrown = false;
            }
        }
        else
        {
            throwball.isJackThrown = true;
        }
        gameManager._instance.whosTurnTxt.GetComponent<Text>().text = "Out of bound";
		gameManager._instance.whosTurnTxt.GetComponent<Animator>().enabled = true;
		gameManager._instance.whosTurnTxt.GetComponent<Animator>().Play(0);
        Destroy(gameObject);
    }

    void Update()
    {

        // Roll volume follows speed: above 2 it is 0.3, from 1 to 2 it is 0.15, and below 1 the
        // roll sound is removed.
        if (ballRollAudioSource != null)
        {
            if (GetComponent<Rigidbody>().velocity.magnitude > 2f)
            {
                ballRollAudioSource.volume = 0.3f;
            }
            else if (GetComponent<Rigidbody>().velocity.magnitude >= 1f)
            {
                ballRollAudioSource.volume = 0.15f;
            }
            else if (GetComponent<Rigidbody>().velocity.magnitude < 1f)
            {
                Destroy(ballRollAudioSource);
            }
        }

    }

   


        void OnCollisionEnter(Collision c)
    {
        ContactPoint contact = c.contacts[0];



        if (c.gameObject.tag == "borders")
        {
            // Mirrors the stored velocity about the contact normal and adds 1 along the normal, so
            // the ball is pushed back off the border.
            GetComponent<Rigidbody>().velocity = Vector3.Reflect(velocity, contact.normal);

            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + contact.normal * 1.0f;



        }

        if (c.gameObject.tag == "terrain")
        {
            outofbound();
        }


        if (c.gameObject.name == "floor")
        {
            // The floor hit and roll sounds play only on the first floor contact.
            if (!isGrounded)
            {
                if (!muteController.sfxMuteActive)
                {
                    gameObject.AddComponent<AudioSource>().PlayOneShot(_soundFX._instance.ball_hit_floor);
                    ballRollAudioSource = gameObject.AddComponent<AudioSource>();
                    ballRollAudioSource.PlayOneShot(_soundFX._instance.ball_rolling);
                }
            }
            isGrounded = true;
        }
        if (c.gameObject.tag == "balls" || c.gameObject.tag == "cpuBall")
        {
            if (!muteController.sfxMuteActive)
            {
                Destroy(ballRollAudioSource);
                AudioSource hitSound = gameObject.AddComponent<AudioSource>();
                // Removed once the hit has played, as the throw sounds are.
                Destroy(hitSound, 5);


                // Hits faster than 2 sound hard and hits between 0.05 and 2 sound soft at half
                // volume; a speed of exactly 2 or 0.05 and below plays nothing.
                if (GetComponent<Rigidbody>().velocity.magnitude > 2f)
                {
                    hitSound.PlayOneShot(_soundFX._instance.ball_hardhit);
                }

                if (GetComponent<Rigidbody>().velocity.magnitude < 2f)
                {
                    if(GetComponent<Rigidbody>().velocity.magnitude >0.05)
                    {
                        hitSound.volume = 0.5f;
                        hitSound.PlayOneShot(_soundFX._instance.ball_lowhit);
                    }
                   
                }
            }
        }

        if (c.gameObject.tag == "borders")
        {
            if (!muteController.sfxMuteActive)
            {                
                Destroy(ballRollAudioSource);
                AudioSource hitSound = gameObject.AddComponent<AudioSource>();
                // Removed once the hit has played, as the throw sounds are.
                Destroy(hitSound, 5);

                // Every border hit plays the same wood clip, at full volume above speed 2 and half
                // volume otherwise.
                if (GetComponent<Rigidbody>().velocity.magnitude > 2f)
                {
                    hitSound.PlayOneShot(_soundFX._instance.ball_hit_wood);
                }
                else
                {
                    hitSound.volume = 0.5f;
                    hitSound.PlayOneShot(_soundFX._instance.ball_hit_wood);
                }
            }


        }
    }
   

   
}
