// The start: builds in code the scene that the engine's editor would hold, loads it and runs frames on
// commands read from standard input (wait N, press KEY, hold KEY, release KEY, click NAME).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public const string SceneName = "Main";
    /// <summary>
    /// Layer numbers passed to Make. The player's masks below are built as 1 &lt;&lt; layer, so
    /// ground 6 gives mask 64, trees 7 give 128 and titans 8 give 256.
    /// </summary>
    const int GroundLayer = 6, TreeLayer = 7, TitanLayer = 8, PlayerLayer = 9;
    /// <summary>
    /// Keys sent with press, each needing a key-up after one waited frame. Hold keys are not listed
    /// here, so they get no key-up until a release command.
    /// </summary>
    static readonly List<KeyCode> pressed = new List<KeyCode>();

    /// <summary>
    /// Runs until standard input ends or Engine.quit is set, for example by Application.Quit. The
    /// scene must exist before the first command looks up the player or canvas.
    /// </summary>
    public static void Main()
    {
        Load();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Load()
    {
        Engine.quit = false;
        // Build must be registered under this name before LoadScene, which looks the name up and,
        // outside a frame, builds the scene at once.
        Engine.Register(SceneName, Build);
        SceneManager.LoadScene(SceneName);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var canvas = Object.FindObjectOfType<MainCanvas>();
            // Only two-word lines pick a command. A blank line, a bare "wait" or "wait 5 more"
            // switch on the empty string and fall to the unknown-command branch.
            switch (words.Length == 2 ? words[0] : "")
            {
                case "wait":
                    // int.Parse throws on a count that is not a number. Zero or a negative count
                    // runs no frame but still prints the status, and the loop stops early once a
                    // frame sets quit.
                    for (int i = int.Parse(words[1]); i > 0 && !Engine.quit; i--)
                    {
                        Engine.Frame();
                        // Key-ups are queued after the first frame only. For example, "press J"
                        // then "wait 3" has J down in frame one and up in frame two, and later
                        // iterations find the list empty.
                        pressed.ForEach(key => Input.SetKey(key, false));
                        pressed.Clear();
                    }
                    Console.WriteLine(Status());
                    break;
                case "press":
                case "hold":
                case "release":
                    var key = Enum.Parse<KeyCode>(words[1]);
                    if (words[0] == "press")
                    {
                        pressed.Add(key);
                    }
                    // Press and hold queue a key-down, release queues a key-up, and each takes
                    // effect at the start of the next waited frame.
                    Input.SetKey(key, words[0] != "release");
                    break;
                // Matched only by this exact spelling, and ignored unless the game-over panel is
                // active.
                case "click" when words[1] == "ResrartButtonClick":
                    if (canvas.gameOverPanel.activeSelf)
                    {
                        canvas.ResrartButtonClick();
                    }
                    break;
                // A name ending in ButtonDown or ButtonUp is looked up as a public Player method.
                // An unknown name makes GetMethod return null, so the ?. skips the call silently.
                // Only parameterless methods work, since no arguments are passed.
                case "click" when words[1].EndsWith("ButtonDown") || words[1].EndsWith("ButtonUp"):
                    if (canvas.buttons.activeSelf)
                    {
                        typeof(Player).GetMethod(words[1])?.Invoke(Object.FindObjectOfType<Player>(), null);
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the one-line report printed after each wait. It assumes a live Player and MainCanvas,
    /// since a null from FindObjectOfType would throw here.
    /// </summary>
    static string Status()
    {
        var player = Object.FindObjectOfType<Player>();
        var canvas = Object.FindObjectOfType<MainCanvas>();
        string target = player.targetEnemy ? player.targetEnemy.transform.position.ToString() : "none";
        return $"t={Time.time:F2} pos={player.transform.position} vel={player.this_rigibody.velocity} grounded={player.grounded} running={player.running} "
            + $"hook={player.hook.this_hookState} target={target} kills={canvas.killNum} catching={player.catching} meter={player.catchingTimer:F2} "
            + $"gameOver={canvas.gameOver} titans={Object.FindObjectsOfType<Titan>().Length} trees={Object.FindObjectsOfType<MainTree>().Length}";
    }

    /// <summary>
    /// Parent is set before localPosition so the position ends up relative to the parent. With no
    /// parent it is a world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 position = default, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    /// <summary>
    /// Makes one child object per name, each with a new T, returned in the order of the names, so
    /// index 0 at the call sites is the first name.
    /// </summary>
    static T[] Children<T>(Transform parent, params string[] names) where T : Component, new() => names.Select(n => Make(n, parent).AddComponent<T>()).ToArray();

    static Rigidbody Body(string name, Transform parent, Vector3 position, int layer, Vector3 center, Vector3 size)
    {
        GameObject go = Make(name, parent, position, layer);
        Box(go, center, size);
        return go.AddComponent<Rigidbody>();
    }

    /// <summary>
    /// Called by the engine while it is loading, so Awake is held back until every object exists
    /// and every reference assigned here is in place.
    /// </summary>
    static void Build()
    {
        Make("GameManager").AddComponent<GameManager>();
        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.bloodClips = Clips("blood1", "blood2");
        audio.slashClips = Clips("slash1", "slash2", "slash3");
        audio.titanClips = Clips("titan1", "titan2");
        AudioSource[] sources = Children<AudioSource>(audio.transform, "AirShootingAudio", "GameBeginAudio");
        sources[0].clip = Clips("boostLoop")[0];
        sources[1].clip = Clips("gameBegin")[0];
        audio.airShootingAudio = sources[0];
        audio.gameBeginSource = sources[1];

        // The box is centred one unit up with height 2, so it spans y 0 to 2 and the player at the
        // origin stands on the ground top at y 0.
        var player = Body("Player", null, Vector3.zero, PlayerLayer, Vector3.up, new Vector3(1, 2, 1)).gameObject.AddComponent<Player>();
        var animator = player.gameObject.AddComponent<Animator>();
        foreach (string attack in new[] { "AttackA", "AttackB", "AttackC" })
        {
            animator.AddEvent(attack, "AttackAPoint", 0.25f);
        }
        player.character_speed = 1000;
        player.groundLayer = 1 << GroundLayer;
        player.treeLayer = 1 << TreeLayer;
        player.titanLayer = 1 << TitanLayer;
        player.showEffects = true;
        player.hookLine = player.gameObject.AddComponent<LineRenderer>();
        player.airTrail = Children<TrailRenderer>(player.transform, "AirTrail")[0];
        player.swordTrails = Children<TrailRenderer>(player.transform, "SwordTrailLeft", "SwordTrailRight");
        player.hook = Make("Hook", null, Vector3.up).AddComponent<Hook>();
        player.hook.this_hookState = Hook.HookState.playerHolding;

        Make("Main Camera", null, new Vector3(0, 4, -20)).AddComponent<Camera>().gameObject.AddComponent<MainCam>();

        var canvas = Make("Canvas").AddComponent<MainCanvas>();
        canvas.killNumTextRoot = Make("KillBanner", canvas.transform);
        canvas.killNumText = Children<Text>(canvas.killNumTextRoot.transform, "KillNumText")[0];
        canvas.images = Children<Image>(canvas.transform, "SlashImage", "BloodImage");
        canvas.catchPanel = Make("CatchPanel", canvas.transform);
        canvas.catchSlider = Children<Slider>(canvas.catchPanel.transform, "CatchSlider")[0];
        canvas.buttons = Make("Buttons", canvas.transform);
        canvas.gameOverPanel = Make("GameOverPanel", canvas.transform);
        canvas.gameOverPanel.SetActive(false);

        var blood = Make("Blood");
        blood.AddComponent<ParticleSystem>();
        // As a prefab, the blood object stays out of the live scene and is only a template reached
        // through bloodPrefab.
        Engine.Prefab(blood);
        Make("ObjectPool").AddComponent<ObjectPool>().bloodPrefab = blood;

        var terrains = Make("TerrainsManager").AddComponent<TerrainsManager>();
        // Five 100-wide pieces centred at x 0 to 400 join into one floor from x -50 to 450, 20
        // deep, with its top at y 0 because each box is centred half a unit down.
        terrains.terrains = Enumerable.Range(0, 5).Select(i => Make("Ground" + i, terrains.transform, new Vector3(i * 100, 0, 0), GroundLayer)).ToArray();
        foreach (GameObject piece in terrains.terrains)
        {
            Box(piece, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 20));
        }

        var walls = Make("Walls").AddComponent<Walls>();
        walls.walls = Enumerable.Range(0, 5).Select(i => Make("Wall" + i, walls.transform, new Vector3(i * 100, 0, 40)).transform).ToArray();
        walls.cloud = Make("Cloud", walls.transform, new Vector3(0, 30, 30));

        // A 2 by 20 by 2 box centred 10 up covers y 0 to 20 on the tree layer. As a prefab it is
        // only a template held by MainTrees.
        var tree = Make("Tree", null, new Vector3(0, 0, 5), TreeLayer);
        tree.AddComponent<MainTree>();
        Box(tree, new Vector3(0, 10, 0), new Vector3(2, 20, 2));
        Engine.Prefab(tree);
        Make("MainTrees").AddComponent<MainTrees>().treePrefab = tree;

        var titan = Make("Titan").AddComponent<Titan>();
        Transform root = titan.transform;
        var bones = Make("TitanBones", root).AddComponent<TitanBones>();
        bones.leftLeg = Body("LeftLeg", bones.transform, new Vector3(-1, 0, 0), 0, new Vector3(0, 0.5f, 0), Vector3.one);
        bones.rightLeg = Body("RightLeg", bones.transform, new Vector3(1, 0, 0), 0, new Vector3(0, 0.5f, 0), Vector3.one);
        bones.muscles = new[] { bones.leftLeg, bones.rightLeg }.Select(leg => new Muscle { bone = leg, restRotation = new Vector3(0, -90, 0), force = 5 }).ToArray();
        bones.walkRightVector = new Vector2(3, 2);
        bones.walkLeftVector = new Vector2(-3, 2);
        bones.MoveDelay = 2;
        // The kinematic, fully frozen torso is left in place by the physics step. Centred at y 3.5
        // with height 5, it covers y 1 to 6.
        Rigidbody body = Body("Body", root, new Vector3(0, 3.5f, 0), TitanLayer, Vector3.zero, new Vector3(3, 5, 3));
        body.isKinematic = true;
        body.constraints = RigidbodyConstraints.FreezeAll;
        body.mass = 50;
        titan.body = body.gameObject;
        titan.head = Body("Neck", root, new Vector3(0, 7, 0), TitanLayer, Vector3.zero, new Vector3(2, 2, 2)).gameObject;
        // With a CharacterJoint on it, the neck body is skipped by the physics step, so it keeps
        // its place at y 7 just above the torso.
        titan.head.AddComponent<CharacterJoint>();
        titan.neckPos = titan.head.transform;
        titan.neckCircleVisual = Make("NeckCircle", titan.neckPos);
        titan.bloodEffects = Children<ParticleSystem>(titan.neckPos, "BloodLeft", "BloodRight");
        titan.rightArm = Make("RightArm", root, new Vector3(1.5f, 5, 0)).AddComponent<CharacterJoint>();
        titan.leftArm = Make("LeftArm", root, new Vector3(-1.5f, 5, 0)).AddComponent<CharacterJoint>();
        var hand = Make("Hand", root, new Vector3(0, 1, 4));
        // A trigger box. The physics step only reports its overlaps with colliders that carry a
        // Rigidbody, such as the player.
        Box(hand, Vector3.zero, new Vector3(2, 2, 2), true);
        hand.AddComponent<TItanHand>();
        // Marked a prefab only after all parts exist, so Instantiate copies the whole Titan
        // subtree and points the copy's fields at the copied parts.
        Engine.Prefab(titan.gameObject);
        Make("TitanManager").AddComponent<TitanManager>().titanPrefabs = new[] { titan.gameObject };
    }
}
