using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game in a fresh save folder with a fixed seed, records what it prints,
/// and shuts it down after the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder + Path.DirectorySeparatorChar;
        Application.internetReachability = NetworkReachability.NotReachable;
        Console.SetOut(output);
    }

    protected void Start(int seed = 7)
    {
        Game.Start(saveFolder, seed);
        Host.Wait(1.1f);
    }

    /// <summary>Quits and starts the game again on the same save folder.</summary>
    protected void Restart(int seed = 7)
    {
        Host.Shutdown();
        Start(seed);
    }

    public void Dispose()
    {
        Host.Shutdown();
        Console.SetOut(console);
        Directory.Delete(saveFolder, true);
    }

    protected string Output => output.ToString();
    protected void Play(params string[] lines) { foreach (string l in lines) Game.Run(l); }
    protected static GameObject Find(string name) => Host.Find(name);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static bool Shown(string name) => Find(name) != null;
    protected static bool Interactable(string name) => Find(name).GetComponent<Selectable>().interactable;
    protected string Screen()
    {
        int from = Output.Length;
        Game.Screen();
        return Output.Substring(from);
    }

    /// <summary>Registers the example's own scene with a change made after it is built and before it starts.</summary>
    protected static void Vary(string scene, Action change)
    {
        var build = typeof(Scenes).GetMethod("Build" + scene, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Host.RegisterScene(scene, () => { build.Invoke(null, null); change(); });
    }

    protected void StartRound()
    {
        Start();
        Play("tap Play", "wait 2");
        Assert.Equal("Gameplay", Host.ActiveScene);
    }

    protected static Vector2 Crosshair => ((RectTransform)global::Crosshair.Instance.transform).anchorMin;

    /// <summary>Drags the panel until the crosshair sits on the viewport point, as a player would.</summary>
    protected void AimAt(Func<Vector2> target)
    {
        for (int i = 0; i < 40; i++)
        {
            Vector2 d = target() - Crosshair;
            if (d.magnitude < 0.01f) return;
            Host.Drag(Find("DragPanel"), new Vector2(900, 500), new Vector2(900 + d.x * 1000, 500 + d.y * 600));
            Host.Step();
        }
    }

    protected static Vector2 Viewport(GameObject g, Vector3 offset = default) =>
        Camera.main.WorldToViewportPoint(g.transform.position) + offset;
}
