// Stand-in for Unity (UnityEngine): the scene, the serializer and the player loop that Unity runs,
// driven by the host program that builds the scene and feeds the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        public static readonly List<GameObject> scene = new List<GameObject>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouseHeld, quit;
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loaded, wasHeld;
        static GameObject pressed;

        public static void Reset()
        {
            scene.Clear();
            keys.Clear();
            doomed.Clear();
            routines.Clear();
            mouseHeld = quit = loaded = wasHeld = false;
            frame = 0;
        }

        // Sets a field as Unity's serializer does from the scene, private [SerializeField] ones included.
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Members).SetValue(target, value);
        }

        // The scene's objects are set up; then Awake runs on every active component.
        public static void Load()
        {
            foreach (GameObject g in scene)
            {
                g.components.ForEach(Fill);
            }
            loaded = true;
            foreach (GameObject g in scene.ToArray())
            {
                Wake(g);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !quit; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            SendMouseEvents();
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Send(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.wake <= Time.time)
                {
                    Step(r);
                }
            }
            foreach (Object o in doomed)
            {
                o.destroyed = true;
                if (o is GameObject g)
                {
                    // Only this GameObject leaves the scene and its components are marked
                    // destroyed; its children stay and no OnDestroy is sent, unlike Unity, which
                    // destroys the children with it and calls OnDestroy.
                    scene.Remove(g);
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            doomed.Clear();
            keys.Clear();
        }

        // Runs a message found by name, private ones too; an exception is logged and the game goes on, as in Unity.
        public static void Send(MonoBehaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                messages[(b.GetType(), message)] = method = b.GetType().GetMethod(message, Members, Type.EmptyTypes);
            }
            if (method != null && b && b.gameObject.activeInHierarchy)
            {
                Safe(() => method.Invoke(b, null));
            }
        }

        public static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return Object.FindObjectsOfType<MonoBehaviour>();
        }

        // A press goes to the collider under the mouse nearest the camera, which then gets the drag and the release.
        static void SendMouseEvents()
        {
            string message = mouseHeld ? (wasHeld ? "OnMouseDrag" : "OnMouseDown") : (wasHeld ? "OnMouseUp" : null);
            if (message == "OnMouseDown")
            {
                Vector2 point = Input.mousePosition;
                pressed = Object.FindObjectsOfType<Collider2D>().Where(c => Vector2.Distance(c.transform.position, point) <= c.radius)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
            }
            wasHeld = mouseHeld;
            if (message != null && pressed)
            {
                pressed.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message));
            }
        }

        internal static void Wake(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (loaded && !b.awoken && g.activeInHierarchy)
                {
                    b.awoken = true;
                    // Only Awake is sent; Unity follows it with OnEnable, and this stub sends
                    // neither OnEnable nor OnDisable.
                    Send(b, "Awake");
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        // WaitForSeconds resumes after that much game time, anything else on the next frame.
        static void Step(Routine r)
        {
            bool more = false;
            if (r.owner && r.owner.gameObject.activeInHierarchy)
            {
                Safe(() => more = r.body.MoveNext());
            }
            if (!more)
            {
                routines.Remove(r);
            }
            // A WaitForEndOfFrame, like any other yield, resumes on the next frame here, unlike
            // Unity, which resumes it at the end of the same frame.
            r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : Time.deltaTime / 2);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                    {
                        yield return f;
                    }
                }
            }
        }

        // As Unity's serializer does, an array of a [System.Serializable] class has its null elements created.
        internal static void Fill(Component component)
        {
            foreach (FieldInfo f in SerializedFields(component.GetType()))
            {
                Type element = f.FieldType.GetElementType();
                if (f.GetValue(component) is Array array && element.IsSerializable && element.GetConstructor(Type.EmptyTypes) != null)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(array.GetValue(i) ?? Activator.CreateInstance(element), i);
                    }
                }
            }
        }
    }
}
