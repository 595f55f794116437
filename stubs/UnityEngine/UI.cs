// Stands in for the Unity engine: UI controls, pointer events, scene loading and the host's API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Unity's EventTrigger keeps a list of entries, each tied to an event type, and passes the
    /// event data to their listeners. This stub has only two fixed events, pointerDown and
    /// pointerUp, and their listeners take no argument.
    /// </summary>
    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }
    public class UnityEvent<T0>
    {
        private Action<T0> listeners;
        public void AddListener(Action<T0> call) { listeners += call; }
        public void Invoke(T0 arg) { listeners?.Invoke(arg); }
    }

    /// <summary>What the example, as the host program, does to the engine: scenes, frames and input.</summary>
    public static class Host
    {
        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
        public static void LoadScene(string name) { Engine.Load(name); Engine.EndOfFrame(); Step(0); }
        public static string ActiveScene => Engine.activeScene;
        public static bool QuitRequested => Application.quitRequested;

        /// <summary>Marks a hierarchy as an asset: never woken, updated or found.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (Transform t in g.transform.Tree()) { t.gameObject.prefab = true; Engine.objects.Remove(t.gameObject); }
            return g;
        }

        /// <summary>Runs frames; a scene loaded on the way also gets its first frame, as before Unity reads input.</summary>
        public static void Step(int frames = 1) { for (int i = 0; (i < frames || Engine.fresh) && !Application.quitRequested; i++) Engine.Frame(); }
        public static void Wait(float seconds) => Step((int)Math.Round(seconds / Time.frame));

        /// <summary>Ends the run: every object is destroyed, so OnDisable runs as on quitting.</summary>
        public static void Shutdown()
        {
            foreach (GameObject g in Engine.objects.ToArray()) if (g.transform.parent == null) Engine.DestroyObject(g);
            Engine.destroyQueue.Clear();
            Engine.coroutines.Clear();
            Application.quitRequested = false;
            Time.Reset();
        }

        public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); Step(); }

        public static IEnumerable<GameObject> Objects => Engine.objects.Where(g => g.activeInHierarchy).ToArray();
        public static GameObject Find(string name) => Objects.FirstOrDefault(g => g.name == name);

        private static void Send<T>(GameObject g, Action<T> call)
        {
            Engine.Starts();
            foreach (T handler in g.components.OfType<Behaviour>().Where(b => b.enabledState).OfType<T>().ToArray()) call(handler);
        }
        public static void Click(GameObject g) => Send<IPointerClickHandler>(g, h => h.OnPointerClick(new PointerEventData()));
        public static void PointerDown(GameObject g) => Send<IPointerDownHandler>(g, h => h.OnPointerDown(new PointerEventData()));
        public static void PointerUp(GameObject g) => Send<IPointerUpHandler>(g, h => h.OnPointerUp(new PointerEventData()));
        public static void Drag(GameObject g, Vector2 from, Vector2 to)
        {
            Send<IBeginDragHandler>(g, h => h.OnBeginDrag(new PointerEventData { position = from }));
            Send<IDragHandler>(g, h => h.OnDrag(new PointerEventData { position = to, delta = to - from }));
        }

        /// <summary>Sets a serialized field as the loader or the Inspector does; an Inspector edit also runs OnValidate.</summary>
        public static void Set(object target, string field, object value, bool inspectorEdit = false)
        {
            FieldInfo f = Engine.Fields(target.GetType()).FirstOrDefault(x => x.Name == field);
            if (f == null) throw new ArgumentException("no field " + field + " in " + target.GetType().Name);
            if (value is string text && f.FieldType != typeof(string))
            {
                float[] n = text.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                value = f.FieldType == typeof(Color) ? new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1)
                    : f.FieldType == typeof(Vector2) ? new Vector2(n[0], n[1])
                    : f.FieldType == typeof(Vector3) ? (object)new Vector3(n[0], n[1], n[2])
                    : f.FieldType == typeof(bool) ? n[0] != 0 : Convert.ChangeType(n[0], f.FieldType);
            }
            f.SetValue(target, value);
            if (inspectorEdit) Engine.Call(target, "OnValidate");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string name) { Engine.pendingScene = name; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
    }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    /// <summary>Raises its events on pointer down and up.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent pointerDown = new UnityEvent(), pointerUp = new UnityEvent();
        public void OnPointerDown(PointerEventData eventData) { pointerDown.Invoke(); }
        public void OnPointerUp(PointerEventData eventData) { pointerUp.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>A pointer click invokes onClick when interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// The event data is ignored, and only interactable is checked. Unity's Button also
        /// requires the left mouse button and an object that is active and interactable as a whole
        /// before it invokes onClick.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>Setting isOn to a new value raises onValueChanged; a pointer click flips it when interactable.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool _isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
        /// <summary>
        /// Unity's Toggle also requires the left mouse button and an active object. Inside a
        /// ToggleGroup that does not allow switching off, Unity leaves a toggle that is on as it
        /// is. This stub has no groups, so a click always flips isOn when interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) isOn = !isOn;
        }
    }
}
