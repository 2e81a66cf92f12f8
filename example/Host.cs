// The game's start here: a console host doing the engine's part. It builds the scenes in code with
// the game's own components wired as a scene would, runs the frames, and turns typed lines into a
// player's clicks and the scene's events. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dreamteck.Splines;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The screen is printed once before any input and again after each echoed command. The loop
    /// stops when the game calls Application.Quit or when standard input ends.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // quitRequested is checked before ReadLine, so a quit raised during the last command ends
        // the program without waiting for another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
            Console.WriteLine(Screen());
        }
    }

    public static void Start()
    {
        // Clearing all objects, timers, contacts and input first means a second call to Start
        // begins from the same empty state as the first.
        Engine.Reset();
        // Index 0 builds the boot scene and every other index builds the same level, so loading
        // any non-zero index gives the course below again.
        SceneManager.builder = index =>
        {
            if (index == 0)
                Boot();
            else
                Level();
        };
        SceneManager.LoadScene(0);
        // LoadScene only records the index, so nothing exists until a frame runs. At 60 frames a
        // second, 0.05 s is three frames, and the first of them builds scene 0 and awakes its
        // components before the first screen is printed.
        Run("wait 0.05");
    }

    public static void Run(string line)
    {
        // The line is split on single spaces: the first word picks the command and the rest are
        // its arguments.
        string[] words = line.Trim().Split(' ');
        switch (words[0])
        {
            case "wait":
                // Seconds become whole frames by truncation, so wait 1.5 runs 90 frames and wait
                // 0.01 runs none. A quit raised during a frame skips the frames that remain.
                for (int frames = (int)(float.Parse(words[1]) * 60f); frames > 0 && !Application.quitRequested; frames--)
                    Engine.Frame();
                break;
            case "hold":
            case "release":
                // playerScript reads this through Input.GetMouseButton(0) every Update. The player
                // therefore advances only between hold and release, and only once dontmove is
                // false.
                Input.mouseHeld = words[0] == "hold";
                break;
            case "type":
                // The split keeps an empty word for each repeated space, so joining the rest with
                // single spaces restores the typed text exactly.
                canvasmanager.Instance.nameChange.text = string.Join(" ", words.Skip(1));
                break;
            case "play":
                // Only components on active objects are searched, so this finds the menu camera
                // built in Level while the game camera is still hidden. If no such camera exists,
                // the call is skipped but the menu panel is still hidden.
                Object.FindObjectsOfType<CameraFollow>().FirstOrDefault(c => c.mainCamera)?.MoveCamera();
                canvasmanager.Instance.menuPanel.SetActive(false);
                break;
            default:
                // Any other first word is treated as the name of a public method on the scene's
                // components.
                Call(words);
                break;
        }
    }

    // A game method of the components that have it, on the object named next if one is; a
    // Transform parameter takes the object named after that.
    static void Call(string[] words)
    {
        bool called = false;
        // Only components on active objects are searched, and every match is invoked. A method of
        // enemyscript named without an object therefore runs on all three AIs.
        foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
        {
            MethodInfo method = b.GetType().GetMethod(words[0]);
            // DeclaringType must equal the component's own class, so inherited members such as
            // MonoBehaviour.Invoke or StartCoroutine cannot be called this way. A second word
            // limits the call to objects with exactly that name.
            if (method == null || method.DeclaringType != b.GetType() || (words.Length > 1 && b.name != words[1]))
                continue;
            // A method with no parameters is called with no arguments. Any other method gets one
            // argument: the transform of the active object named by the third word.
            method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { GameObject.Find(words[2]).transform });
            called = true;
        }
        if (!called)
            Console.WriteLine("nothing here has " + string.Join(" ", words));
    }

    // The active panels and their texts, the standings in order and who wears the crown.
    public static string Screen()
    {
        canvasmanager canvas = canvasmanager.Instance;
        // The implicit bool test is false both for null and for a destroyed manager, so a
        // placeholder is shown instead of the panels.
        if (!canvas)
            return "(loading)";
        List<string> lines = new List<string>();
        // Panels are the canvas's direct children in creation order, listed when their own active
        // flag is set. Each panel lists its active children through Item, e.g. "uIPanel:
        // distanceMeter".
        foreach (Transform panel in canvas.transform)
            if (panel.gameObject.activeSelf)
                lines.Add(panel.name + ": " + string.Join(" | ", panel.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(Item)));
        // Each slider's value is printed to two decimal places, e.g. "Player 0.42" for a runner 42
        // percent of the way along its spline.
        lines.Add("standings: " + string.Join(", ", canvas.sliders.Select(s => $"{s.Player.name} {s.mainSlider.value:0.00}")));
        // When the crown has no parent, the null name leaves the text after the colon empty.
        lines.Add("crown: " + canvas.crownPos.transform.parent?.name);
        return string.Join("\n", lines);
    }

    static string Item(Transform t)
    {
        // The first text found wins: a TextMeshPro label, then legacy Text, then an input field. A
        // child with none of these prints its name alone; otherwise it prints "name=text".
        string text = t.GetComponent<TextMeshProUGUI>()?.text ?? t.GetComponent<Text>()?.text ?? t.GetComponent<TMP_InputField>()?.text;
        return text == null ? t.name : t.name + "=" + text;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        // The position is set after parenting, so x, y and z are local to the parent. The menu
        // camera's x of -4 under a rig at x 4 ends at world x 0.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Box(GameObject go, float x, float y, float z, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        // Size is the full extent, centred on the object, so the water, 4 deep at z 33, spans z 31
        // to 35. The trigger flag decides whether overlaps send OnTriggerEnter or
        // OnCollisionEnter, and the object is returned so calls can chain.
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return go;
    }

    static TextMeshProUGUI Label(string name, GameObject panel) => Make(name, panel.transform).AddComponent<TextMeshProUGUI>();

    static void Boot()
    {
        Make("AudioManager").AddComponent<AudioManager>();
        Make("levelloader").AddComponent<levelloader>();
    }

    // The runner rides the spline in its lane, 6.02 above it.
    static void Ride(GameObject runner, Spline spline, float lane, float speed)
    {
        SplineFollower follower = runner.AddComponent<SplineFollower>();
        follower.spline = spline;
        follower.followSpeed = speed;
        // The lane moves the runner sideways, and 6.02 lifts it back from the spline's -6.02, so
        // runners ride at height 0, level with the glove, balls and water.
        follower.motion.offset = new Vector2(lane, 6.02f);
        follower.SetPercent(0.0, true);
        // The body starts kinematic so that only the follower moves it; enemyforce.looseMethod
        // clears the flag before pushing it.
        runner.AddComponent<Rigidbody>().isKinematic = true;
        // A solid unit box lets runners enter the finish, water, shore and glove triggers and
        // collide with the balls.
        Box(runner, 1f, 1f, 1f, false);
    }

    // A straight course of 100 units along z: the start at 0, the finish line at 95.
    static void Level()
    {
        Spline spline = new Spline { points = new[] { new Vector3(0f, -6.02f, 0f), new Vector3(0f, -6.02f, 100f) } };
        Transform runners = Make("Runners").transform;
        GameObject player = Make("Player", runners, tag: "Player");
        player.AddComponent<playerScript>();
        // The player takes lane -3 at speed 12. The loop below puts AI 1, 2 and 3 in lanes -1, 1
        // and 3 at speed 10.
        Ride(player, spline, -3f, 12f);
        List<GameObject> list = new List<GameObject> { player };
        for (int i = 1; i <= 3; i++)
        {
            GameObject ai = Make("AI " + i, runners, tag: "enemy");
            enemyscript script = ai.AddComponent<enemyscript>();
            ai.AddComponent<enemyforce>();
            Make("animator", ai.transform).AddComponent<Animator>();
            Make("smoke", ai.transform);
            script.rayPos = Make("ray", ai.transform).transform;
            Ride(ai, spline, 2f * i - 3f, 10f);
            list.Add(ai);
        }

        // With four runners the round ends when winPos reaches 3: the first three through this
        // trigger are home and the fourth is out. If the player was among the three, the
        // eliminated text shows; otherwise the fail panel does.
        gamemanager manager = Box(Make("finish", z: 95f), 10f, 2f, 1f, true).AddComponent<gamemanager>();
        manager.playerList = list;
        manager.randomNames = new List<string> { "Ava", "Ben", "Cal", "Dee", "Eli", "Fay", "Gus", "Hal", "Ivy", "Jon", "Kai" };
        // On this 100-unit course, the hazard "1" sends a runner back to 10 percent (z 10), and a
        // hazard named "2" would send it to 50 percent (z 50).
        manager.respawnPos = new[] { 0.1f, 0.5f };

        // The glove "1" swings round on the turning gloves, a hazard back to checkpoint 1.
        GameObject gloves = Make("gloves", z: 20f);
        gloves.AddComponent<glovesObs>();
        Box(Make("1", gloves.transform, x: 3f, tag: "enemy"), 1.5f, 2f, 1.5f, true);
        GameObject ball = Box(Make("ball", x: 1f, z: 60f), 1f, 1f, 1f, false);
        ball.AddComponent<balls>();
        Make("mesh", ball.transform).AddComponent<MeshRenderer>();
        Box(Make("ball 2", x: -3f, z: 70f), 1f, 1f, 1f, false).AddComponent<balls>().controller = false;
        GameObject fans = Make("crowd", x: 8f, z: 50f);
        fans.AddComponent<crowd>();
        for (int i = 0; i < 3; i++)
            Make("fan", fans.transform, z: i);
        Make("stone", Make("stones", z: 40f).transform, x: -8f, y: 5f).AddComponent<DropStones>().valueY = 1f;
        // The water trigger covers z 31 to 35 and the shore covers z 39.5 to 40.5. A runner's unit
        // box first overlaps the water when its centre passes z 30.5.
        Box(Make("water", z: 33f, tag: "swim"), 10f, 2f, 4f, true);
        Box(Make("shore", z: 40f, tag: "run"), 10f, 2f, 1f, true);

        GameObject gameCamera = Make("Game Camera", y: 6f, z: -10f);
        gameCamera.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
        CameraFollow follow = gameCamera.AddComponent<CameraFollow>();
        follow.Player = player.transform;
        follow.cameraRotate = Make("cameraRotate", x: 6f, y: 4f, z: 95f).transform;
        follow.lastPos = Make("lastPos", y: 3f, z: 104f).transform;
        follow.lastPos.rotation = Quaternion.Euler(10f, 180f, 0f);
        // The game camera starts hidden, so the play command can only find the menu camera.
        gameCamera.SetActive(false);
        CameraFollow menuCamera = Make("Main Camera", Make("camera rig", x: 4f).transform, x: -4f, y: 8f, z: -12f).AddComponent<CameraFollow>();
        menuCamera.mainCamera = true;
        menuCamera.Player = player.transform;
        menuCamera.nextCamera = gameCamera.transform;

        // Panels are added in this order, which is also the order in which Screen prints them. Of
        // the panels, only uIPanel and PausePanel are hidden here.
        GameObject canvasObject = Make("Canvas");
        canvasObject.AddComponent<AudioSource>();
        canvasmanager canvas = canvasObject.AddComponent<canvasmanager>();
        canvas.menuPanel = Make("menuPanel", canvasObject.transform);
        canvas.levelText = Label("levelText", canvas.menuPanel);
        canvas.shadowText = Label("shadowText", canvas.menuPanel);
        canvas.LevelNum = Make("LevelNum", canvas.menuPanel.transform).AddComponent<Text>();
        canvas.nameText = Label("nameText", canvas.menuPanel);
        canvas.MusicOn = Make("MusicOn", canvas.menuPanel.transform);
        canvas.MusicOff = Make("MusicOff", canvas.menuPanel.transform);
        canvas.namePanel = Make("namePanel", canvasObject.transform);
        canvas.nameChange = Make("nameChange", canvas.namePanel.transform).AddComponent<TMP_InputField>();
        canvas.uIPanel = Make("uIPanel", canvasObject.transform);
        canvas.distanceMeter = Make("distanceMeter", canvas.uIPanel.transform).transform;
        // There is one standings entry per runner, in list order with the player first; isPlayer
        // marks the player's own entry.
        foreach (GameObject runner in list)
        {
            SliderScript entry = Make("slider", canvas.distanceMeter).AddComponent<SliderScript>();
            entry.mainSlider = entry.gameObject.AddComponent<Slider>();
            entry.Player = runner;
            entry.isPlayer = runner == player;
        }
        canvas.uIPanel.SetActive(false);
        canvas.winPanel = Make("winPanel", canvasObject.transform);
        canvas.eliminatedText = Label("eliminatedText", canvas.winPanel);
        canvas.eliminatedShadow = Label("eliminatedShadow", canvas.winPanel);
        canvas.failPanel = Make("failPanel", canvasObject.transform);
        canvas.PausePanel = Make("PausePanel", canvasObject.transform);
        canvas.PausePanel.SetActive(false);
        Make("crown");
    }
}
