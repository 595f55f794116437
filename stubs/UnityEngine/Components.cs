// Stands in for the Unity engine: time, input, settings, camera, animator, assets and effects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    /// <summary>Frames of 1/60 s real time; deltaTime and time follow timeScale.</summary>
    public static class Time
    {
        public const float frame = 1f / 60;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; }
        /// <summary>
        /// Each step is exactly 1/60 s, unlike Unity, where deltaTime follows the measured frame;
        /// as in Unity, deltaTime and time scale with timeScale.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath = "";
        public static int targetFrameRate;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool quitRequested;
        /// <summary>
        /// Quit only prints and sets a flag that the host reads, unlike Unity, where it closes the
        /// player.
        /// </summary>
        public static void Quit() { Console.WriteLine("[app] quit"); quitRequested = true; }
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    /// <summary>Integer settings kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        /// <summary>
        /// Only integers are kept, in a tab-separated file read on each call and rewritten on each
        /// SetInt; Unity keeps prefs in platform storage and also holds floats and strings.
        /// </summary>
        private static Dictionary<string, int> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public enum DepthTextureMode { None, Depth }

    /// <summary>Orthographic camera over a 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public DepthTextureMode depthTextureMode;
        private static readonly RenderTexture screen = new RenderTexture();

        /// <summary>
        /// main is the first Camera found, unlike Unity, which returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / HalfWidth / 2 + 0.5f, l.y / orthographicSize / 2 + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) =>
            transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * HalfWidth, (v.y - 0.5f) * 2 * orthographicSize, v.z);

        /// <summary>Renders: the main camera's behaviours get OnRenderImage.</summary>
        private void Update()
        {
            if (main != this) return;
            foreach (Behaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabledState) Engine.Call(b, "OnRenderImage", screen, screen);
        }
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }
    public class RenderTexture : Texture { }

    /// <summary>A blank white texture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            // Every pixel reads white here, unlike Unity, which returns the texture's stored
            // colour.
            return Color.white;
        }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; }
        public Sprite(Texture2D texture) { this.texture = texture; }
    }
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }
    public static class Graphics
    {
        public static Material lastBlitMaterial { get; private set; }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { lastBlitMaterial = mat; }
    }

    /// <summary>Vertex colours; reading and writing colors copies the array.</summary>
    public class Mesh : Object
    {
        private Color[] _colors = new Color[0];
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = (Color[])value.Clone(); }
    }
    public class MeshFilter : Component { public Mesh sharedMesh; }
    public class Renderer : Component { public bool enabled = true; }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() { Console.WriteLine("[particles] " + name); }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip?.name); }
    }

    /// <summary>
    /// An animator's asset: for the start state and for each trigger, the callbacks that its clip
    /// raises (method names at unscaled seconds), and poses that drive a bone's rotation from a float.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal Dictionary<string, List<(float time, string method)>> clips = new Dictionary<string, List<(float, string)>>();
        internal List<(string parameter, string bone, Vector3 at0, Vector3 at1)> poses = new List<(string, string, Vector3, Vector3)>();
        internal string startClip;

        public RuntimeAnimatorController StartClip(string name, float length, params (float time, string method)[] events)
        {
            startClip = name;
            return Clip(name, length, events);
        }

        public RuntimeAnimatorController Clip(string trigger, float length, params (float time, string method)[] events)
        {
            // Clips exist only in this stub, not in Unity's API: a clip is its events plus a final
            // entry at its length with no method, so Clip("Shake", 0.3f) holds just (0.3, null).
            clips[trigger] = events.Append((length, null)).ToList();
            return this;
        }
        public RuntimeAnimatorController Pose(string parameter, string bone, Vector3 at0, Vector3 at1)
        {
            poses.Add((parameter, bone, at0, at1));
            return this;
        }
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController(RuntimeAnimatorController baseController)
        {
            clips = new Dictionary<string, List<(float, string)>>(baseController.clips);
            poses = baseController.poses.ToList();
            startClip = baseController.startClip;
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Stores parameters; plays its controller's clips and delivers their events like animation events.</summary>
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController controller;
        private bool startPlayed;
        private readonly List<(string trigger, float time)> playing = new List<(string, float)>();
        internal readonly HashSet<string> triggers = new HashSet<string>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        internal readonly Dictionary<AvatarIKGoal, (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight)> ik =
            new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; startPlayed = false; playing.Clear(); }
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (controller != null && controller.clips.ContainsKey(name))
            {
                playing.RemoveAll(p => p.trigger == name);
                playing.Add((name, 0));
                Console.WriteLine("[anim] " + gameObject.name + " " + name);
            }
        }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetLayerWeight(int layer, float weight) { layerWeights[layer] = weight; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { var g = IK(goal); g.positionWeight = w; ik[goal] = g; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { var g = IK(goal); g.rotationWeight = w; ik[goal] = g; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { var g = IK(goal); g.position = p; ik[goal] = g; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion r) { var g = IK(goal); g.rotation = r; ik[goal] = g; }
        private (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight) IK(AvatarIKGoal goal) =>
            ik.TryGetValue(goal, out var g) ? g : (Vector3.zero, Quaternion.identity, 0, 0);

        private void Update()
        {
            if (controller == null) return;
            if (!startPlayed)
            {
                startPlayed = true;
                if (controller.startClip != null) SetTrigger(controller.startClip);
            }
            for (int i = 0; i < playing.Count; i++)
            {
                var (trigger, from) = playing[i];
                // Clips advance by unscaled time, so they keep playing at timeScale 0, unlike an
                // Animator in Unity's normal update mode; an event fires on the step whose span
                // from the previous time includes it.
                float to = from + Time.unscaledDeltaTime;
                playing[i] = (trigger, to);
                foreach (var (time, method) in controller.clips[trigger].ToArray())
                    if (time >= from && time < to && method != null)
                        foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
                            Engine.Call(b, method);
            }
            playing.RemoveAll(p => p.time > controller.clips[p.trigger].Max(e => e.time));
            foreach (var (parameter, bone, at0, at1) in controller.poses)
            {
                Transform t = transform.Tree().FirstOrDefault(x => x.name == bone);
                if (t != null) t.localEulerAngles = Vector3.Lerp(at0, at1, GetFloat(parameter));
            }
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabledState) Engine.Call(b, "OnAnimatorIK", 0);
        }
    }
}
