// The host's part: lays the level for the active build index, turns each typed line
// `[N] [Space] [A|D] [hit TAG]` into N frames of 1/60 s with those keys held, the rocket touching an
// object of that tag on the first of them, and prints what happened.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// One Game serves the whole input: each line read from standard input is run as frames and its
// report is printed, until input ends.
var game = new Game();
string line;
while ((line = Console.ReadLine()) != null) Console.WriteLine(game.Run(line));

public class Game
{
    public GameObject rocket, camera, obstacle;
    public readonly Dictionary<string, ParticleSystem> particles = new Dictionary<string, ParticleSystem>();
    List<GameObject> objects;
    /// <summary>
    /// Frames run since this Game was made. It is not reset when a scene loads, so Time.time keeps
    /// rising across reloads.
    /// </summary>
    int frame;

    public Game(int buildIndex = 0)
    {
        Time.time = 0;
        // The handler must be set before LoadScene, which calls it at once; otherwise nothing
        // would be laid and rocket would stay null. Plain assignment means the newest Game
        // replaces any earlier handler.
        SceneManager.sceneLoaded = Lay;
        SceneManager.LoadScene(buildIndex);
    }

    // No scenes are written: this one plain layout stands for every build index.
    void Lay(Scene scene)
    {
        rocket = new GameObject();
        rocket.AddComponent<Rigidbody>();
        rocket.AddComponent<AudioSource>();
        var script = rocket.AddComponent<Rocket>();
        // Each name must match a private instance field of Rocket. Otherwise GetField returns null
        // and Set throws.
        foreach (var clip in new[] { "mainEngine", "crash", "levelWin" }) Set(script, clip, new AudioClip { name = clip });
        foreach (var name in new[] { "thrusterParticlesL", "thrusterParticlesR", "winParticles", "crashParticles" })
        {
            // The assignment yields the new system, so one instance sits both in the dictionary
            // and on the script, and Run can report which ones play.
            Set(script, name, particles[name] = new ParticleSystem());
        }
        camera = new GameObject();
        // This position is the rocket's origin plus the same offsets given below.
        camera.transform.position = new Vector3(0, 5, -20);
        var follow = camera.AddComponent<CameraController>();
        Set(follow, "rocket", rocket);
        Set(follow, "offsetY", 5f);
        Set(follow, "offsetZ", -20f);
        obstacle = new GameObject();
        obstacle.transform.position = new Vector3(-45, 20, 0);
        // No Rigidbody is added, so Engine.Frame never moves the obstacle by velocity.
        obstacle.AddComponent<Oscilator>();
        objects = new List<GameObject> { rocket, camera, obstacle };
        // Start is sent only after every field is set, and before any frame runs.
        foreach (var o in objects) o.SendMessage("Start");
        Console.WriteLine($"scene {scene.buildIndex} loaded");
    }

    // Sets a serialized field as the inspector would.
    public static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// Words may come in any order, and the last number wins. An unknown word, or a trailing "hit"
    /// with no tag, rejects the line before any frame runs. KeyCode names are matched
    /// case-sensitively. An empty line runs one frame with nothing held. For example, "58 Space A
    /// hit Rock" gives 58 frames, Space and A held, and tag Rock.
    /// </summary>
    public string Run(string line)
    {
        int frames = 1;
        string hit = null;
        var keys = new HashSet<KeyCode>();
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            if (int.TryParse(words[i], out var n)) frames = n;
            else if (Enum.IsDefined(typeof(KeyCode), words[i])) keys.Add(Enum.Parse<KeyCode>(words[i]));
            else if (words[i] == "hit" && i + 1 < words.Length) hit = words[++i];
            else return $"can't read '{words[i]}'; line skipped";
        }
        // Replacing the set releases the keys of the previous line.
        Input.held = keys;
        for (int f = 0; f < frames; f++)
        {
            // The touch comes before time advances, the bodies move and Update runs, so Time.time
            // still holds the previous frame's value.
            if (f == 0 && hit != null) rocket.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject { tag = hit } });
            Time.deltaTime = 1 / 60f;
            Time.time = ++frame / 60f;
            Engine.Frame(objects);
        }
        // A null clip is reported as "-".
        var clip = rocket.GetComponent<AudioSource>().playing;
        return $"t {Time.time:0.00} scene {SceneManager.GetActiveScene().buildIndex}" +
            $" | rocket {V(rocket.transform.position)} speed {rocket.GetComponent<Rigidbody>().velocity.magnitude:0.##}" +
            $" up {V(rocket.transform.localRotation * Vector3.up)} sound {clip?.name ?? "-"}" +
            $" particles {string.Join(",", particles.Where(p => p.Value.isPlaying).Select(p => p.Key).DefaultIfEmpty("-"))}" +
            $" | camera {V(camera.transform.position)} | obstacle {V(obstacle.transform.position)}" +
            $" forward {V(obstacle.transform.localRotation * Vector3.forward)}";
    }

    /// <summary>
    /// The third format section turns values that round to zero into "0". For example, -0.001
    /// prints 0, not -0.
    /// </summary>
    static string V(Vector3 v) => $"({v.x:0.##;-0.##;0}, {v.y:0.##;-0.##;0}, {v.z:0.##;-0.##;0})";
}
