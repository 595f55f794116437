/*
 * Reads play commands from standard input and drives the game through Host, one command a line.
 * Main calls Start to set up saving, seeding and the scenes, then passes each line to Run until
 * Host reports a quit or input ends, and finally shuts Host down. Run turns tap, down, up and drag
 * into pointer input on a named object followed by one Host.Step, while the other commands act and
 * return without stepping. Screen prints what a player sees and, in Gameplay, positions and HUD
 * values.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host program: loads the Menu scene and runs the player loop on typed commands, one a line.
/// Usage: dotnet run --project example [-- SAVE_FOLDER [SEED]]
/// </summary>
public static class Game
{
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "savedata", args.Length > 1 ? int.Parse(args[1]) : (int?)null);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            Run(line);
        Host.Shutdown();
        return 0;
    }

    public static void Start(string saveFolder, int? seed = null)
    {
        Directory.CreateDirectory(saveFolder);
        // The full path with a trailing separator keeps the save location fixed wherever the
        // working directory moves, and PlayerPrefs combines its file name with it.
        Application.persistentDataPath = Path.GetFullPath(saveFolder) + Path.DirectorySeparatorChar;
        // Random is seeded only when a seed is given, so the same seed and the same commands
        // replay the same run.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Scenes.Register();
        Host.LoadScene("Menu");
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # are skipped without being echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + line);
        try
        {
            switch (w[0])
            {
                // A pointer command without an object name reads past the words and throws
                // IndexOutOfRangeException, which the catch below turns into a message.
                case "tap": Host.Click(Target(w[1])); break;
                case "down": Host.PointerDown(Target(w[1])); break;
                case "up": Host.PointerUp(Target(w[1])); break;
                case "drag":
                    // drag takes the object name and four numbers, start x and y then end x and y,
                    // so "drag Wheel 10 20 30 40" drags from (10, 20) to (30, 40); these parse
                    // with the current culture, while wait uses the invariant culture.
                    float[] p = w.Skip(2).Select(float.Parse).ToArray();
                    Host.Drag(Target(w[1]), new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                    break;
                // This command and those below return before Host.Step, so only the pointer
                // commands advance the game a step here.
                case "key": Host.KeyUp(Enum.Parse<KeyCode>(w[1])); return;
                case "wait": Host.Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); return;
                case "online":
                    // Only the exact word yes makes the network reachable; any other word makes it
                    // unreachable.
                    Application.internetReachability = w[1] == "yes" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return;
                case "set":
                    // The component is matched by the short name of its type; when none matches,
                    // First throws InvalidOperationException, which is reported below; the fourth
                    // and fifth words give the field and its value as text.
                    Component c = Target(w[1]).GetComponents<Component>().First(x => x.GetType().Name == w[2]);
                    Host.Set(c, w[3], w[4], true);
                    return;
                case "screen": Screen(); return;
                default: Console.WriteLine("unknown command: " + w[0]); return;
            }
            Host.Step();
        }
        catch (Exception e) when (e is MissingTargetException || e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException || e is ArgumentException)
        {
            Console.WriteLine("cannot do that: " + e.Message);
        }
    }

    class MissingTargetException : Exception { public MissingTargetException(string m) : base(m) { } }

    /// <summary>
    /// Host.Find gives null for a name it does not find, which becomes MissingTargetException.
    /// </summary>
    static GameObject Target(string name) => Host.Find(name) ?? throw new MissingTargetException("nothing named " + name + " on screen");

    /// <summary>
    /// Reads an instance field by name, public or not, to show state that the game classes keep
    /// private.
    /// </summary>
    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    /// <summary>Prints what a player sees.</summary>
    public static void Screen()
    {
        Console.WriteLine("== " + Host.ActiveScene);
        foreach (GameObject g in Host.Objects)
        {
            foreach (Text t in g.GetComponents<Text>()) Console.WriteLine($"text {g.name}: {t.text}");
            foreach (Button b in g.GetComponents<Button>()) Console.WriteLine($"button {g.name}" + (b.interactable ? "" : " (disabled)"));
            foreach (Toggle t in g.GetComponents<Toggle>()) Console.WriteLine($"toggle {g.name} {(t.isOn ? "on" : "off")}" + (t.interactable ? "" : " (disabled)"));
            if (g.GetComponents<IDragHandler>().Length > 0)
            {
                // Draggable objects are UI objects, so the transform is cast to RectTransform to
                // print its on-screen rectangle.
                var (min, size) = ((RectTransform)g.transform).ScreenRect;
                Console.WriteLine($"draggable {g.name} from {min} size {size}");
            }
            if (g.GetComponents<DynamicColor>().Length > 0) Console.WriteLine($"colour {g.name} {g.GetComponent<Graphic>().color}");
        }
        Buyer buyer = UnityEngine.Object.FindObjectOfType<Buyer>();
        if (buyer != null)
        {
            // An empty slot reads nothing, a skinned slot names the mesh on its private renderer,
            // and an attached slot names the parent of its spawned item, the bone it hangs from.
            string Worn<T>(Slot<T> slot) where T : Item
            {
                if (slot.ItemName == null) return "nothing";
                if (slot is AnimableSlot) return $"{slot.ItemName} (mesh {((SkinnedMeshRenderer)Field(slot, "skinnedMeshRenderer")).sharedMesh?.name})";
                return $"{slot.ItemName} (on {slot.item.transform.parent?.name})";
            }
            Console.WriteLine($"wears: pants {Worn(buyer.pants)}, shirt {Worn(buyer.shirt)}, shoes {Worn(buyer.shoes)}, belt {Worn(buyer.belt)}, " +
                $"hat {Worn(buyer.head)}, glasses {Worn(buyer.glasses)}, beard {Worn(buyer.beard)}, weapon {Worn(buyer.weaponSlot)}");
        }
        if (ViewTab.Instance != null && ViewTab.Instance.gameObject.activeInHierarchy && Field(ViewTab.Instance, "activeItem") is Item item && item != null)
        {
            MeshFilter[] meshes = item.GetComponentsInChildren<MeshFilter>();
            // Groups are numbered from 1, each showing the colour of its first vertex index on the
            // MeshFilter at position g.Key: a group with key 1 whose indexes start at 5 prints the
            // sixth vertex colour of the second mesh.
            var groups = item.itemColors.defaultColorIndexes.Select((g, i) =>
                $"{i + 1} {meshes[g.Key].sharedMesh.colors[g.Value.indexes[0]]}");
            Console.WriteLine($"shown item {item.Name} colour groups: " + string.Join(", ", groups));
        }
        if (Host.ActiveScene != "Gameplay") return;

        Camera cam = Camera.main;
        if (Crosshair.Instance != null && Crosshair.Instance.gameObject.activeInHierarchy)
            Console.WriteLine("crosshair at " + ((RectTransform)Crosshair.Instance.transform).anchorMin);
        else
            Console.WriteLine("crosshair hidden");
        foreach (GameObject g in Host.Objects)
        {
            if (g.GetComponent<Bird>() != null)
                Console.WriteLine($"bird {g.name} at {(Vector2)(cam.WorldToViewportPoint(g.transform.position) + Bird.birdOriginViewportOffset)}");
            if (g.GetComponent<Bonuce>() != null)
                Console.WriteLine($"pickup {g.name} at {(Vector2)cam.WorldToViewportPoint(g.transform.position)}");
        }
        // BuildGameplay adds a Buyer, so buyer is expected to be set here.
        Animator animator = buyer.GetComponent<Animator>();
        Console.WriteLine($"player yaw {buyer.transform.eulerAngles.y:0.0} pitch {animator.GetFloat("xAngle"):0.00}");
        Console.WriteLine($"magazine bar {Host.Find("MagazineBar")?.transform.localScale.x:0.00}");
        Console.WriteLine($"camera size {cam.orthographicSize:0.00}, time scale {Time.timeScale:0.00}, last blit {Graphics.lastBlitMaterial?.name}");
    }
}
