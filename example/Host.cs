// The host's part, which Unity's editor, scenes and physics play for the game: builds each scene's
// objects in code, fills the fields the Inspector would fill, reports contacts and drags the mouse.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Used both as the drag of every ball prefab made by Ball and in Aim's arithmetic, so a change
    /// here changes both the roll and the computed drag.
    /// </summary>
    public const float ballDrag = 0.35f;
    /// <summary>
    /// These are the tags the three ball prefabs carry. Contacts and the frame printer in
    /// Program.cs find live balls through them, so a prefab with another tag gets no contacts.
    /// </summary>
    public static readonly string[] ballTags = { "jack", "balls", "cpuBall" };

    /// <summary>
    /// Run after each frame; the start prints what happened there.
    /// </summary>
    public static Action onFrame;

    /// <summary>
    /// Removing the handler before adding it means a second Register doesn't build each scene
    /// twice. Engine.Frame calls Contacts right after the bodies move.
    /// </summary>
    public static void Register()
    {
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        Engine.reportContacts = Contacts;
    }

    /// <summary>
    /// Each pass runs a whole engine frame before onFrame, so the callback sees positions after
    /// physics and contacts, with the frame's destroyed objects already gone.
    /// </summary>
    public static void Frame(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
            onFrame?.Invoke();
        }
    }

    /// <summary>
    /// Runs on every scene load. Every scene gets an EventSystem and a Canvas, and the scene's name
    /// picks the rest; an unknown name gets only those two. Behaviours are ticked in creation
    /// order, and Start runs on the first frame, after everything here exists.
    /// </summary>
    static void Build(Scene scene)
    {
        GameObject events = new GameObject("EventSystem");
        events.AddComponent<loadScene>();
        events.AddComponent<buttonsController>();
        GameObject canvas = new GameObject("Canvas");
        if (scene.name == "main")
        {
            Child(canvas, "inAppStore").AddComponent<Animator>();
            Child(canvas, "LogoPanel");
        }
        else if (scene.name == "tournament_select")
        {
            // This makes five entries, with fees 0, 50, 100, 250 and 500 in that order.
            new GameObject("tournamentData").AddComponent<tournamentData>().tournament =
                new[] { 0, 50, 100, 250, 500 }.Select(fee => new tournamentEntry { entranceFee = fee }).ToArray();
            new GameObject("tournamentGameManager").AddComponent<tournamentGameManager>();
            Child(canvas, "alertWindow");
            Child(canvas, "ratePanel");
            Child(canvas, "inAppStore").AddComponent<Animator>();
        }
        else if (scene.name == "character_select")
        {
            new GameObject("characterSelectController").AddComponent<characterSelectController>();
            Child(canvas, "alertWindow");
        }
        else if (scene.name.StartsWith("lvl"))
        {
            Level(canvas);
        }
    }

    // One layout for every level: the throwing spot is at z -298, the playground reaches to z -40.
    static void Level(GameObject canvas)
    {
        // The camera sits 22 units behind the throwing spot (-298 - -320). The MainCamera tag is
        // what Camera.main looks up, and Aim reads this position.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 40, -320);

        // Being a Canvas child gives the path "Canvas/canThrowZone" that Throw and gameManager use
        // to find it.
        GameObject zone = Child(canvas, "canThrowZone");
        zone.AddComponent<LineRenderer>();
        ThrowBall throwBall = zone.AddComponent<ThrowBall>();
        // The prefabs are assets, so they stay out of the scene and get no Awake until copied in.
        throwBall.jackPrefab = Ball("jack", "jack");
        throwBall.ballPrefab = Ball("ball", "balls");
        throwBall.CPUBallPrefab = Ball("CPUball", "cpuBall");
        GameObject text = Child(canvas, "whosTurnTxt");
        text.AddComponent<Text>();
        text.AddComponent<Animator>();

        GameObject manager = new GameObject("gameManager");
        manager.AddComponent<gameManager>().whosTurnTxt = text;
        // The pause menu is built active because panelsController hides it in Start. Program's
        // loop ends when it shows again.
        manager.AddComponent<panelsController>().pauseMenu = Child(canvas, "pauseMenu");
        manager.AddComponent<characterData>().characters = new[] { Character("Marcel"), Character("Josette"), Character("Dede") };
        _soundFX fx = manager.AddComponent<_soundFX>();
        fx.ball_hit_floor = new AudioClip("ball_hit_floor");
        fx.ball_rolling = new AudioClip("ball_rolling");
        fx.ball_hardhit = new AudioClip("ball_hardhit");
        fx.ball_lowhit = new AudioClip("ball_lowhit");
        fx.ball_hit_wood = new AudioClip("ball_hit_wood");
        manager.AddComponent<muteController>();

        GameObject playground = new GameObject("playground");
        // The floor spans x -30..30 and z -300..-40, with its top at y 0. The borders' inner faces
        // touch its edges: left at x -30, right at x 30, top at z -40.
        Box(playground, "floor", "Untagged", new Vector3(0, -0.5f, -170), new Vector3(60, 1, 260));
        Box(playground, "topBorder", "borders", new Vector3(0, 0, -37.5f), new Vector3(70, 2, 5));
        Box(playground, "leftBorder", "borders", new Vector3(-32.5f, 0, -170), new Vector3(5, 2, 270));
        Box(playground, "rightBorder", "borders", new Vector3(32.5f, 0, -170), new Vector3(5, 2, 270));
        // The terrain has no parent, so it is found as "terrain" rather than under playground.
        Box(null, "terrain", "terrain", new Vector3(0, -1, -170), new Vector3(400, 1, 600));
        new GameObject("Balls");
    }

    /// <summary>
    /// A parent doesn't move its children here. Parenting only makes paths like
    /// "Canvas/alertWindow" resolve and makes the child go inactive with its parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        if (parent != null) child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Contacts reads each box's extent through its Rigidbody's ClosestPointOnBounds, so every box
    /// needs one.
    /// </summary>
    static void Box(GameObject parent, string name, string tag, Vector3 position, Vector3 size)
    {
        GameObject box = Child(parent, name);
        box.tag = tag;
        box.transform.position = position;
        box.transform.localScale = size;
        box.AddComponent<Rigidbody>().isKinematic = true;
    }

    static GameObject Ball(string name, string tag)
    {
        // A Copy keeps the tag and clones the Rigidbody, so thrown balls keep the drag and the
        // bounceBack.
        GameObject ball = new GameObject(name, true) { tag = tag };
        ball.AddComponent<Rigidbody>().drag = ballDrag;
        ball.AddComponent<bounceBack>();
        return ball;
    }

    static CharacterArray Character(string name)
    {
        return new CharacterArray
        {
            name = name,
            smallImage = new Sprite(name + " small"),
            bigImage = new Sprite(name + " big"),
            ballTexture = new Texture(name + " ball"),
            ballTexture2D = new Sprite(name + " ball"),
            audioFXThrow = new[] { new audioFxThrow { throwz = new AudioClip(name + " throw") } },
        };
    }

    // As Unity's physics would after a step: a ball lands on the floor (and stays on it), hits a
    // border it moves into, or touches the terrain beyond them.
    static void Contacts()
    {
        // A null floor means a non-level scene, where nothing is reported, since this runs on
        // every frame in every scene.
        GameObject floor = GameObject.Find("playground/floor");
        if (floor == null) return;
        GameObject[] borders = { GameObject.Find("playground/topBorder"), GameObject.Find("playground/leftBorder"), GameObject.Find("playground/rightBorder") };
        foreach (GameObject ball in ballTags.SelectMany(GameObject.FindGameObjectsWithTag))
        {
            Rigidbody body = ball.GetComponent<Rigidbody>();
            Vector3 p = ball.transform.position;
            // A kinematic ball is held for aiming and gets no contacts.
            if (body.isKinematic) continue;
            // A point whose closest point on a box is itself lies inside that box. For example, a
            // ball at x -31 is inside the left border, which spans x -35..-30. Borders are tried
            // in the order top, left, right.
            GameObject border = borders.FirstOrDefault(b => b.GetComponent<Rigidbody>().ClosestPointOnBounds(p) == p);
            if (border != null)
            {
                // Flattening points the normal from the border to the floor's centre. For the left
                // border, (0,-0.5,-170) - (-32.5,0,-170) gives (32.5,0,0), which normalizes to
                // (1,0,0); the top border gives (0,0,-1).
                Vector3 normal = floor.transform.position - border.transform.position;
                normal.y = 0;
                // Only a ball moving into the border is reported. One still inside its bounds but
                // moving away takes none of the later branches either.
                if (Vector3.Dot(body.velocity, normal) < 0) Hit(ball, border, normal.normalized);
            }
            else if (Math.Abs(p.x - floor.transform.position.x) > floor.transform.localScale.x / 2 || Math.Abs(p.z - floor.transform.position.z) > floor.transform.localScale.z / 2)
            {
                // Reached only when no border holds the ball: |x| > 30 or z outside -300..-40 puts
                // it on the terrain.
                Hit(ball, GameObject.Find("terrain"), new Vector3(0, 1, 0));
            }
            else if (p.y > 0)
            {
                // Snapping to y 0 with no vertical speed means later frames see p.y = 0, so a
                // landing is reported once.
                ball.transform.position = new Vector3(p.x, 0, p.z);
                body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                Hit(ball, floor, new Vector3(0, 1, 0));
            }
        }
    }

    static void Hit(GameObject ball, GameObject other, Vector3 normal)
    {
        // Engine.Send passes this only to methods named OnCollisionEnter that take exactly one
        // parameter.
        ball.SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint(normal)));
    }

    /// <summary>
    /// The player's throw as the mouse makes it: the pointer enters the throw zone, presses, drags
    /// by (dx, dy) pixels and lets go.
    /// </summary>
    public static void Throw(float dx, float dy)
    {
        ThrowBall zone = GameObject.Find("Canvas/canThrowZone").GetComponent<ThrowBall>();
        // At 1280x720 the drag starts at (640, 180).
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 4f, 0);
        Input.SetMouse(start, false);
        zone.isOverThrowZone();
        Input.SetMouse(start, true);
        zone.spawnBall();
        // Six frames move the pointer from start to the full drag in fifths. The first frame sees
        // a fresh press, because the frame before ended with the button up.
        for (int i = 0; i <= 5; i++)
        {
            Input.SetMouse(start + new Vector3(dx, dy, 0) * (i / 5f), true);
            Frame();
        }
        // The drag leaves the zone with the button held, then lets go.
        zone.isNotOverThrowZone();
        Input.SetMouse(start + new Vector3(dx, dy, 0), false);
        // In this frame GetMouseButtonUp is true, since the last drag frame ended held.
        Frame();
    }

    /// <summary>
    /// The drag, in pixels, that sends a player's ball to rest at the target: the ball travels its
    /// throw speed over the drag.
    /// </summary>
    public static Vector3 Aim(Vector3 target)
    {
        float depth = -298 - Camera.main.transform.position.z;
        // World units per pixel at that depth, by the same pinhole arithmetic as
        // Camera.ScreenToWorldPoint with its 60° field of view: 22 * tan 30° / 360 ≈ 0.0353.
        float unit = depth * Mathf.Tan(30 * Mathf.Deg2Rad) / (Screen.height / 2f);
        // 0.35 / (330 * 0.02) ≈ 0.053 units of drag per unit of travel.
        float perUnit = ballDrag / (330 * Engine.step);
        float dx = (target.x - Camera.main.transform.position.x) * perUnit;
        // A target at z -180 gives 118 * 0.053 ≈ 6.26, above the floor of 6.
        float length = Math.Max((target.z + 298) * perUnit, 6);
        // The vertical part makes the whole drag that length. For the target (0,0,-180), dx is 0
        // and y is 6.26 / 0.0353 ≈ 177 px.
        return new Vector3(dx, Mathf.Sqrt(Math.Max(length * length - dx * dx, 0)), 0) / unit;
    }
}
