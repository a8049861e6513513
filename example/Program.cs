/*
 * Drives the game scripts from text. RagdollScene builds a ragdoll of thirteen limbs under one
 * root, plus four tagged scene objects, and Program reads standard input line by line, hands each
 * line to Play and prints Status after it. Play turns a line into velocities, collision messages
 * or a run of frames. Every frame goes through Engine.PlayFrame over roots, so an object outside
 * roots gets no Start, Update or coroutine steps. Status and Quit only read state:
 * ScoreStatic.score, Time.timeScale, Camera.main, the limbs' children and PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part for the scripts: builds the ragdoll scene, plays frames of 0.02 seconds
/// and delivers the collisions that the lines of its input describe.
/// </summary>
public class RagdollScene
{
    /// <summary>
    /// Unscaled; PlayFrame multiplies it by Time.timeScale, so at timeScale 0.5 one frame advances
    /// the clock by 0.01.
    /// </summary>
    const float FrameSeconds = 0.02f;

    /// <summary>
    /// Ragdoll first, then earth, vert, thorns and MainCamera; the constructor relies on the camera
    /// object being last.
    /// </summary>
    public readonly List<GameObject> roots = new List<GameObject>();
    public readonly List<Game> limbs = new List<Game>();
    readonly GameObject ragdoll = new GameObject("ragdoll");

    public RagdollScene()
    {
        SceneManager.sceneCountInBuildSettings = 3;
        roots.Add(ragdoll);
        // Part finds limbs by these exact names, so input lines and Status depend on them; the
        // flag set after each call marks the limb's kind.
        Game head = Limb("headpart");
        head.isHead = true;
        // Status reads emission from this component through Part("headpart").
        head.gameObject.AddComponent<ParticleSystem>();
        Limb("bodypart").isBody = true;
        Limb("bodypart (1)").isBody = true;
        Limb("1part (6)").isHand1 = true;
        Limb("1part (7)").isHand1 = true;
        Limb("1part (10)").isHand2 = true;
        Limb("1part (11)").isHand2 = true;
        Limb("1part (3)").isLeg1 = true;
        Limb("1part (2)").isLeg1 = true;
        Limb("1part (8)").isLeg1 = true;
        Limb("1part (9)").isLeg2 = true;
        Limb("1part (12)").isLeg2 = true;
        Limb("1part (4)").isLeg2 = true;
        // Hit finds these by tag; an input tag not listed here gives a Collision2D whose
        // gameObject is null.
        foreach (string tag in new[] { "earth", "vert", "thorns", "MainCamera" })
        {
            GameObject obj = new GameObject(tag);
            obj.tag = tag;
            roots.Add(obj);
        }
        // Making a Camera sets Camera.main, which Status reports as camera, starting at 8.
        roots[roots.Count - 1].AddComponent<Camera>().orthographicSize = 8f;
    }

    /// <summary>
    /// Game's Start does not run here; PlayFrame calls it in the next Frame, so fields set after
    /// AddComponent are in place by then.
    /// </summary>
    Game Limb(string name)
    {
        GameObject limb = new GameObject(name);
        limb.transform.parent = ragdoll.transform;
        limb.AddComponent<Rigidbody2D>();
        limb.AddComponent<HingeJoint2D>();
        Game game = limb.AddComponent<Game>();
        game.go = new GameObject("go");
        game.go.transform.parent = limb.transform;
        // Inactive, so Collect skips it and its children during frames.
        game.go.SetActive(false);
        limbs.Add(game);
        return game;
    }

    public Game Part(string name)
    {
        // First match wins; an unknown name gives null, and the callers then throw when they use
        // it.
        return limbs.Find(limb => limb.name == name);
    }

    public void Frame()
    {
        Engine.PlayFrame(roots, FrameSeconds);
    }

    /// <summary>
    /// Plays one input line: kick, rest, lift, wait, level, or a collision `limb tag speed`.
    /// </summary>
    public void Play(string line)
    {
        // Limb names may hold spaces, as in "bodypart (1)", so the collision case works from the
        // line's last two spaces rather than from words.
        string[] words = line.Split(' ');
        string last = words[words.Length - 1];
        int lastSpace = line.LastIndexOf(' ');
        switch (words[0])
        {
            case "kick":
                foreach (Game limb in limbs)
                {
                    // wasKicked is set before the frame, so that frame's Update already sees the
                    // kick.
                    limb.GetComponent<Rigidbody2D>().velocity = new Vector2(Number(last), 0f);
                }
                ScoreStatic.score.wasKicked = true;
                Frame();
                break;
            case "rest":
            case "lift":
                // The limb name starts after the five characters of "rest " or "lift "; both
                // messages carry the earth object as partner.
                Part(line.Substring(5)).gameObject.SendMessage(words[0] == "rest" ? "OnCollisionStay2D" : "OnCollisionExit2D", Hit("earth"));
                Frame();
                break;
            case "wait":
                // Seconds over 0.02, rounded: wait 1.9 plays 95 frames, which at timeScale 0.5
                // advance the clock only 0.95 seconds.
                for (int i = (int)Math.Round(Number(last) / FrameSeconds); i > 0; i--)
                {
                    Frame();
                }
                break;
            case "level":
                // For "level 1 7" this calls Save.data(7, 1); no frame is played.
                Save.data(int.Parse(last), int.Parse(words[1]));
                break;
            default:
                // tagAt is the space before the tag. For "bodypart (1) earth 15", lastSpace is 18
                // and tagAt 12, giving limb "bodypart (1)", tag "earth" and speed 15.
                int tagAt = line.LastIndexOf(' ', lastSpace - 1);
                Game hit = Part(line.Substring(0, tagAt));
                // The frame plays before the collision is sent, so Update runs once with the new
                // velocity before OnCollisionEnter2D arrives.
                hit.GetComponent<Rigidbody2D>().velocity = new Vector2(Number(last), 0f);
                Frame();
                hit.gameObject.SendMessage("OnCollisionEnter2D", Hit(line.Substring(tagAt + 1, lastSpace - tagAt - 1)));
                break;
        }
    }

    Collision2D Hit(string tag)
    {
        // Only roots are searched, not limbs.
        return new Collision2D { gameObject = roots.Find(obj => obj.tag == tag) };
    }

    static float Number(string word)
    {
        // Invariant culture, so "18.7" parses the same under any locale; a malformed number
        // throws.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Program prints this line and the tests match it by prefix and substring, so its labels and
    /// field order are relied on.
    /// </summary>
    public string Status()
    {
        ScoreStatic score = ScoreStatic.score;
        int red = 0, plain = 0, detached = 0, shown = 0;
        foreach (Game limb in limbs)
        {
            // Names ending in "(Clone)" are the ones Instantiate gives copies; the go child counts
            // as neither red nor plain.
            for (int i = 0; i < limb.transform.GetChildCount(); i++)
            {
                string name = limb.transform.GetChild(i).name;
                if (name.StartsWith("red"))
                {
                    red++;
                }
                else if (name.EndsWith("(Clone)"))
                {
                    plain++;
                }
            }
            detached += limb.GetComponent<HingeJoint2D>().enabled ? 0 : 1;
            shown += limb.go.activeSelf ? 1 : 0;
        }
        ParticleSystem emitter = Part("headpart").GetComponent<ParticleSystem>();
        return string.Format(CultureInfo.InvariantCulture,
            "score={0} fractures={1} bruises={2} timeScale={3:0.##} camera={4:0.##} ended={5} red={6} plain={7} detached={8} shown={9} emission={10:0.##}",
            score.scoreInt, score.perelom, score.ushib, Time.timeScale, Camera.main.orthographicSize, score.isEnded,
            red, plain, detached, shown, emitter.enableEmission ? emitter.emissionRate : 0f);
    }

    /// <summary>
    /// The application quits: OnApplicationQuit reaches the limbs, then the saved values are read back.
    /// </summary>
    public string Quit()
    {
        foreach (Game limb in limbs)
        {
            limb.gameObject.SendMessage("OnApplicationQuit");
        }
        // Unset keys read as 0.
        return "saved sv=" + PlayerPrefs.GetInt("sv") + " lvl0=" + PlayerPrefs.GetInt("lvl0") + " lvl1=" + PlayerPrefs.GetInt("lvl1");
    }
}

public static class Program
{
    public static void Main()
    {
        RagdollScene scene = new RagdollScene();
        // Every Game gets Start before the first report.
        scene.Frame();
        Console.WriteLine(scene.Status());
        string line;
        // Stops at end of input, after which the quit summary prints last.
        while ((line = Console.ReadLine()) != null)
        {
            scene.Play(line);
            Console.WriteLine(scene.Status());
        }
        Console.WriteLine(scene.Quit());
    }
}
