// The host's part, which Unity plays on a device: builds the two scenes' objects (blank
// placeholders, no art), runs the frames, passes typed input and button clicks, prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of each scene for the engine's loader. Build runs once per scene load, and
/// the fields below are filled by it and read by Program.Screen and the tests.
/// </summary>
public static class Scenes
{
    // Segments lie on this circle, and the ball hangs over it.
    const float Radius = 1.5f;

    public static MainGame Game;
    public static Transform Camera;
    /// <summary>
    /// Collects every object created inactive so that Screen can list which of them are showing.
    /// </summary>
    public static List<GameObject> Hidden = new List<GameObject>();

    public static void Build(int index)
    {
        // Index 0 builds only the menu; any other index builds the game scene.
        if (index == 0)
        {
            new GameObject("MainMenu").AddComponent<MainMenu>();
            return;
        }
        // Each reload, such as a restart or the next level, builds the game scene again, so older
        // entries would point at removed objects.
        Hidden.Clear();
        new GameObject("AdsManager").AddComponent<AdsManager>();
        Transform prefabs = Make("Prefabs").transform;
        // Everything under Prefabs is inactive in the hierarchy. The engine's gravity step and the
        // stub raycast both skip inactive objects, so the particle and ring prefabs neither fall
        // nor get hit.
        prefabs.gameObject.SetActive(false);

        GameObject ballObject = Make("Ball");
        // (0, -0.6, 1.5) lies straight above where each ring prefab lays its first segment: at
        // angle 0, sin gives 0 and cos gives 1.
        ballObject.transform.position = new Vector3(0, -0.6f, Radius);
        Ball ball = ballObject.AddComponent<Ball>();
        ballObject.AddComponent<Rigidbody>();
        ballObject.AddComponent<MeshRenderer>();
        ballObject.AddComponent<TrailRenderer>().time = 0.2f;
        ballObject.AddComponent<SphereCollider>();
        ballObject.AddComponent<Animator>();
        ball.Force = 6;
        ball.Explosion = Particles("Explosion", prefabs);
        ball.ExplosionBall = Particles("ExplosionBall", prefabs);
        ball.Splatter = new[] { Particles("Splatter", prefabs), Particles("Splatter", prefabs) };

        // The Meter must be Reward's first child, because Screen and the tests read it through
        // GetChild(0).
        GameObject reward = Make("Reward", null, true);
        Make("Meter", reward.transform).AddComponent<Image>();
        Make("Half", reward.transform, true);
        ball.Reward = reward;
        ball.Flash = Make("Flash", null, true);
        ball.Flame = Make("Flame", null, true);
        ball.Effect = Make("Effect", null, true);
        ball.Progress = Make("Progress").AddComponent<Image>();
        ball.Score = Make("Score").AddComponent<Text>();
        GameObject finish = Make("Finish");
        // The finish sits below the lowest ring. The tests expect ring j at -1 - 0.5j, so ring 99
        // is at -50.5.
        finish.tag = "Finish";
        finish.AddComponent<MeshCollider>();
        finish.transform.position = new Vector3(0, -51, 0);

        Tourno tower = Make("Tower").AddComponent<Tourno>();
        tower.Speed = 60;
        tower.GColor = 0.02f;
        // The prefab index runs 0..2. The tests expect 8 segments by default, 10 after one win and
        // 12 with RangeKnops 2.
        tower.Knops = new[] { Ring(8, prefabs), Ring(10, prefabs), Ring(12, prefabs) };
        // Eight ring colours, with red rising from 0.2 to 0.9 as blue falls from 0.9 to 0.2.
        tower.Colors = Enumerable.Range(0, 8).Select(i => new Color(0.2f + 0.1f * i, 0.6f, 0.9f - 0.1f * i)).ToArray();
        // Sixteen backgrounds give eight pairs. The tests take theme t's sprites from BG[2t] and
        // BG[2t+1], one pair per ring colour.
        tower.BG = Enumerable.Range(0, 16).Select(i => new Color(0.05f * i, 0.3f, 0.5f)).ToArray();
        tower.BallColors = new[] { Color.white, new Color(1, 0.8f, 0.2f) };
        tower.SR = new[] { Make("TopRight").AddComponent<SpriteRenderer>(), Make("BottomLeft").AddComponent<SpriteRenderer>() };
        tower.Balls = ballObject;

        Cameras cameras = Make("Camera").AddComponent<Cameras>();
        cameras.Balls = ballObject.transform;
        cameras.VR = new Vector3(0, 4, 0);
        // The camera starts VR's 4 units above the ball's height: -0.6 + 4 = 3.4.
        cameras.transform.position = new Vector3(0, -0.6f + 4, -10);
        Camera = cameras.transform;

        Game = Make("MainGame").AddComponent<MainGame>();
        Game.Win = Make("Win", null, true);
        Game.GameOver = Make("GameOver", null, true);
        Game.TapToStart = Make("TapToStart", null, true);
        Game.Revived = Make("Revived", null, true);
        // Each panel gets a BestScore Text as its first child. The array order makes BestScores[0]
        // TapToStart, [1] Win, [2] GameOver and [3] Revived, which is how the tests index it.
        Game.BestScores = new[] { Game.TapToStart, Game.Win, Game.GameOver, Game.Revived }.Select(s => Make("BestScore", s.transform).AddComponent<Text>()).ToArray();
        Game.Reward = reward;
        Game.Flash = ball.Flash;
        Game.Balls = ballObject;
        // Level[0] shows the current level and Level[1] the next one; Screen prints them as "3>4".
        Game.Level = new[] { Make("Level").AddComponent<Text>(), Make("NextLevel").AddComponent<Text>() };
    }

    /// <summary>
    /// With no parent the object is a root, which the engine removes on the next scene load unless
    /// it is kept.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool hidden = false)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.SetActive(!hidden);
        if (hidden)
        {
            Hidden.Add(made);
        }
        return made;
    }

    static GameObject Particles(string name, Transform prefabs)
    {
        GameObject made = Make(name, prefabs);
        made.AddComponent<ParticleSystem>();
        return made;
    }

    /// <summary>A ring prefab: its segments laid evenly on the circle.</summary>
    static GameObject Ring(int segments, Transform prefabs)
    {
        GameObject ring = Make("Ring" + segments, prefabs);
        ring.tag = "ParentKnops";
        for (int i = 0; i < segments; i++)
        {
            // For example, with 8 segments, i = 2 gives angle π/2 and a position of (1.5, 0, 0).
            double angle = 2 * Math.PI * i / segments;
            GameObject segment = Make("Segment", ring.transform);
            segment.transform.position = new Vector3(Radius * (float)Math.Sin(angle), 0, Radius * (float)Math.Cos(angle));
            segment.AddComponent<MeshRenderer>();
            segment.AddComponent<MeshCollider>();
            // Kinematic bodies are skipped by the engine's gravity step, so the segments stay
            // where the ring places them.
            segment.AddComponent<Rigidbody>().isKinematic = true;
        }
        return ring;
    }
}

/// <summary>
/// A console host that reads one command per line and prints either the error for that command or
/// the screen status.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // With a null seed the random source is unseeded.
        Start(null);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line) ?? Screen());
        }
    }

    /// <summary>Launches the engine and runs frames until the game scene is in play.</summary>
    public static void Start(int? seed)
    {
        Engine.Launch(Scenes.Build, seed);
        // Launch loads scene 0, and a scene change takes effect only at the end of a RunFrame, so
        // frames run until scene 1 is active.
        while (SceneManager.GetActiveScene().buildIndex != 1)
        {
            Engine.RunFrame();
        }
        // One more frame so the new scene's behaviours get Start, which RunFrame calls at its
        // beginning.
        Engine.RunFrame();
    }

    /// <summary>Acts on one command; returns what is wrong with it, or null.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        // Only the held state changes here. Input's Down and Up are worked out on the next frame
        // from the change.
        if ((command == "press" || command == "release") && words.Length == 1)
        {
            Engine.Touch(command == "press");
            return null;
        }
        if (command == "wait")
        {
            // The invariant culture makes "2.1" parse the same whatever the locale.
            if (words.Length != 2 || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
            {
                return "wait needs a number of seconds: " + line;
            }
            // Seconds become 0.02 s frames, rounded: 2.1 gives 105 frames. Values under 0.01 s, or
            // negative ones, run no frame.
            for (long frame = (long)Math.Round(seconds / 0.02); frame > 0; frame--)
            {
                Engine.RunFrame();
            }
            return null;
        }
        if (command == "click" && words.Length == 2)
        {
            string[] parts = words[1].Split('.');
            // The command must read "Class.Method", with the class found by name in MainGame's
            // assembly and derived from Component.
            Type type = parts.Length == 2 ? typeof(MainGame).Assembly.GetType(parts[0]) : null;
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                return "no such class: " + words[1];
            }
            // Only public instance methods without parameters match.
            MethodInfo method = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
            UnityEngine.Object live = UnityEngine.Object.FindObjectOfType(type);
            if (method == null || live == null)
            {
                return method == null ? "no such method: " + words[1] : "nothing live of class " + parts[0];
            }
            method.Invoke(live, null);
            return null;
        }
        return "unknown command: " + line;
    }

    public static string Screen()
    {
        MainGame game = Scenes.Game;
        Ball ball = game.Balls.GetComponent<Ball>();
        // The meter's Image sits on Reward's first child, as Build places it.
        Image meter = game.Reward.transform.GetChild(0).GetComponent<Image>();
        Vector3 at = game.Balls.transform.position;
        // Gives the tag of what the straight-down raycast finds under the ball, or "none" when
        // nothing is below.
        string under = Physics.Raycast(at, Vector3.down, out RaycastHit hit) ? hit.collider.gameObject.tag : "none";
        // A shown panel whose first child is a Text prints its text in brackets, as in
        // "GameOver(5)".
        IEnumerable<string> shown = Scenes.Hidden.Where(o => o.activeInHierarchy).Select(o => o.name + (o.transform.childCount > 0 && o.transform.GetChild(0).GetComponent<Text>() is Text best ? "(" + best.text + ")" : ""));
        // The meter colour prints as "white" for any colour other than exact red.
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} score={1} level={2}>{3} progress={4:F2} meter={5:F2} {6} ball={7:F2} camera={8:F2} under={9}\nshown: {10}",
            Time.time, ball.Score.text, game.Level[0].text, game.Level[1].text, ball.Progress.fillAmount, meter.fillAmount,
            meter.color == Color.red ? "red" : "white", at.y, Scenes.Camera.position.y, under, string.Join(" ", shown));
    }
}
