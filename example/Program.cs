// The start: a console program that does Unity's part for the game's scripts, on the stand-in in stubs/UnityEngine.
// It builds the scene that is loaded, runs 60 frames a second, turns typed lines into keys (j, k, f, r) and button
// clicks (any GameManager button's name), and prints what a player would see.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Each shown line's text as of the last frame, keyed by object name or a fixed label, so Show
    /// prints only what changed; a scene load empties it so the new scene prints in full.
    /// </summary>
    static Dictionary<string, string> seen = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        // Handlers run in the order they were added, so this one clears the old lines and prints
        // the scene's name before Build makes the new objects.
        SceneManager.sceneLoaded += name =>
        {
            seen.Clear();
            Console.WriteLine("scene: " + name);
        };
        SceneManager.sceneLoaded += Build;
        // The frame loop below never ends by itself, so quitting has to stop the process here.
        Application.quitting += () => Environment.Exit(0);
        var lines = new ConcurrentQueue<string>();
        // Console.ReadLine blocks, so lines are read on a background thread, which does not keep
        // the process alive, and passed to the frame loop through a thread-safe queue.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line.Trim());
            }
        }) { IsBackground = true }.Start();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        var clock = Stopwatch.StartNew();
        for (long frame = 1; ; frame++)
        {
            var keys = new List<KeyCode>();
            while (lines.TryDequeue(out string line))
            {
                // Enum.TryParse also takes numbers, so "2" would parse to KeyCode.F; the IsLetter
                // check sends digits on as button names. A one-letter line that is not a key, such
                // as "x", fails the parse and is tried as a button too.
                if (line.Length == 1 && Enum.TryParse(line.ToUpper(), out KeyCode key) && char.IsLetter(line[0]))
                {
                    keys.Add(key);
                }
                else if (line != "")
                {
                    Click(line);
                }
            }
            Engine.Frame(1 / 60f, keys.ToArray());
            Show();
            // Frames are timed from the start, not from the last frame: frame n should end
            // n*1000/60 ms in (integer, so 16, 33, 50 …), and a frame that runs late sleeps 0 so
            // later ones catch up.
            Thread.Sleep((int)Math.Max(0, frame * 1000 / 60 - clock.ElapsedMilliseconds));
        }
    }

    static void Click(string button)
    {
        // DeclaredOnly keeps the search to GameManager's own methods, so inherited members such as
        // Invoke or StartCoroutine cannot be set off by typing their names; the name must match in
        // case.
        MethodInfo m = typeof(GameManager).GetMethod(button, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
        if (m == null || m.GetParameters().Length > 0)
        {
            Console.WriteLine("no button " + button);
            return;
        }
        // For a static button such as Quit the target object is ignored.
        m.Invoke(Object.FindObjectsOfType<GameManager>()[0], null);
    }

    // Prints each line of what a player sees that is new since the last frame.
    static void Show()
    {
        GameManager gm = Object.FindObjectsOfType<GameManager>()[0];
        var now = new Dictionary<string, string>();
        foreach (Text t in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
        {
            now[t.name] = t.text;
        }
        foreach (Image i in Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
        {
            now[i.name] = i.sprite.name;
        }
        foreach (GameObject o in new[] { gm.reStartBtn, gm.gotoMainManuBtn, gm.gayClear }.Where(o => o.activeSelf))
        {
            now[o.name] = "shown";
        }
        if (gm.isStage)
        {
            now["hearts"] = gm.heart.ToString();
            // Index i of InBulletCnt is the wall of the i-th letter of JKFR; for {0,1,0,1} this
            // gives "K R", and with no wall at 1 it gives "-".
            now["walls holding a bullet"] = string.Join(" ", "JKFR".Where((c, i) => gm.InBulletCnt[i] == 1).DefaultIfEmpty('-'));
        }
        if (gm.GetComponent<AudioSource>().isPlaying)
        {
            now["music"] = "playing";
        }
        // Particle bursts are printed directly rather than diffed, and stopped at once so each
        // Play prints its name just one time.
        foreach (ParticleSystem p in new[] { gm.good, gm.perfect }.Where(p => p.isPlaying))
        {
            Console.WriteLine(p.name);
            p.Stop();
        }
        foreach (var line in now.Where(l => !seen.TryGetValue(l.Key, out string text) || text != l.Value))
        {
            Console.WriteLine(line.Key + ": " + line.Value);
        }
        seen = now;
    }

    static GameObject Make(string name, float x = 0, float y = 0, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y);
        o.SetActive(active);
        return o;
    }

    static Text MakeText(string name, bool active = true, string text = "")
    {
        Text t = Make(name, 0, 0, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static void MakeBox(GameObject o, float width, float height)
    {
        o.AddComponent<Collider2D>().size = new Vector2(width, height);
    }

    // A square part of a bullet prefab, moved by the prefab's Rigidbody2D.
    static GameObject MakePart(GameObject root, string name, float size)
    {
        GameObject part = Make(name);
        part.transform.parent = root.transform;
        MakeBox(part, size, size);
        return part;
    }

    // Builds the scene of that name as its objects would stand in Unity; the flags follow the name.
    public static void Build(string scene)
    {
        GameManager gm = Make("GM").AddComponent<GameManager>();
        gm.tag = "GM";
        gm.gameObject.AddComponent<AudioSource>();
        // StartsWith is case-sensitive, so "stage2" is a stage while "StageSelect" is not.
        gm.isStage = scene.StartsWith("stage") || scene == "Infinity" || scene == "Tutorial";
        gm.infinity = scene == "Infinity";
        gm.isTutorial = scene == "Tutorial";
        gm.isCharSelect = scene == "Character";
        gm.heart = 3;
        // One counter per wall; Show and the tests read index i as the wall of the i-th key in J,
        // K, F, R.
        gm.InBulletCnt = new int[4];
        gm.heartImage = Enumerable.Range(1, 3).Select(i => Make("heart" + i).AddComponent<Image>()).ToArray();
        gm.cntTxt = MakeText("cntTxt");
        gm.curScore = MakeText("curScore");
        gm.FinScore = MakeText("FinScore", false);
        gm.stopTroll = MakeText("stopTroll", false, "No more hearts are lost in the tutorial.");
        gm.infinityHighScoreText = MakeText("infinityHighScoreText");
        gm.charName = MakeText("charName");
        gm.chooseText = MakeText("chooseText", false);
        gm.charImg = Make("charImg").AddComponent<Image>();
        gm.characterObj = Make("characterObj").AddComponent<Image>();
        gm.charText = new[] { "Red", "Blue", "Green", "Yellow" };
        gm.charImage = gm.charText.Select(c => new Sprite { name = c + " picture" }).ToArray();
        gm.selectChar = gm.charText.Select(c => c + " is chosen!").ToArray();
        gm.reStartBtn = Make("reStartBtn", 0, 0, false);
        gm.gotoMainManuBtn = Make("gotoMainManuBtn", 0, 0, false);
        gm.gayClear = Make("gayClear", 0, 0, false);
        gm.good = Make("good").AddComponent<ParticleSystem>();
        gm.perfect = Make("perfect").AddComponent<ParticleSystem>();
        if (scene == "MainMenu")
        {
            Make("Data").AddComponent<Data>();
        }
        // Menus stop here with no canon, bullets or walls.
        if (!gm.isStage)
        {
            return;
        }

        Canon canon = Make("Canon").AddComponent<Canon>();
        gm.canon = canon;
        canon.gm = gm;
        canon.tutorial = gm.isTutorial;
        canon.infinity = gm.infinity;
        // The tutorial gets four copies of one entry, other stages five different ones.
        canon.Node = gm.isTutorial ? new[] { "1,0", "1,0", "1,0", "1,0" } : new[] { "1,0", "1,1", "1,2", "1,3", "1,4" };
        GameObject ps = Make("PS", 0, 0, false);
        canon.bullet = new GameObject[5];
        // Kind 0 has no extra script; kinds 1 to 4 each add one. Roots are built inactive so their
        // scripts do not run until Instantiate activates a copy.
        for (int kind = 0; kind < 5; kind++)
        {
            // A bullet moves 4 units a second and stays about a second in a wall; its Perfect part, a shorter time.
            GameObject root = Make("bullet" + kind, 0, 0, false);
            // With mass 4, the Force push of 800 that the tests fire with becomes 800 × 0.02 / 4 =
            // 4 units a second in the engine's AddForce.
            root.AddComponent<Rigidbody2D>().mass = 4;
            if (kind == 1)
            {
                root.AddComponent<Bullet_speed>();
            }
            else if (kind == 2)
            {
                root.AddComponent<PauseBullet>().speed = 0.16f;
            }
            else if (kind == 3)
            {
                root.AddComponent<Bullet_90>().MaxDelay = 0.2f;
            }
            else if (kind == 4)
            {
                root.AddComponent<SnailBullet>();
            }
            // Both parts are children of the root, so the root's motion carries them, and the
            // engine skips collider pairs that share a body, so the two parts never trigger each
            // other.
            GameObject bullet = MakePart(root, "Bullet", 2);
            bullet.tag = "bullet";
            bullet.AddComponent<Bullet>().PS = ps;
            MakePart(root, "Perfect", 0.5f).AddComponent<Perfect>();
            canon.bullet[kind] = root;
        }

        // Walls 4 to 6 units out, left, right, down and up; the deadLine bars close the field 8 to 9 units out.
        Text tutorialText = MakeText("tutorialText", false);
        // Sides 0 to 3 are left, right, down and up: even sides get sign -1 and sides 0 and 1 lie
        // on the x axis, so side 2, for one, puts its wall at (0, -5), 8 wide and 2 tall.
        for (int side = 0; side < 4; side++)
        {
            int sign = side % 2 == 0 ? -1 : 1;
            bool across = side < 2;
            GameObject barrier = Make("barrier", across ? 5 * sign : 0, across ? 0 : 5 * sign);
            MakeBox(barrier, across ? 2 : 8, across ? 8 : 2);
            Wall wall = barrier.AddComponent<Wall>();
            wall.left = side == 0;
            wall.right = side == 1;
            wall.down = side == 2;
            wall.up = side == 3;
            wall.GM = gm;
            wall.tutorial = gm.isTutorial;
            wall.tutorialText = tutorialText;
            MakeBox(Make("deadLine", across ? 8.5f * sign : 0, across ? 0 : 8.5f * sign), across ? 1 : 18, across ? 18 : 1);
        }
    }
}
