// Stand-in for the Unity engine: the player loop, the scene, and the host's and tests' controls (input, log, Find, Show).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Runs what Unity's player would: one frame is advance time, due Later/After actions, input,
    /// pending Starts, Updates, coroutines, then end of frame (destroys).
    /// </summary>
    public static class StandIn
    {
        internal const double Epsilon = 1e-6;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<(double due, Action action)> timers = new List<(double, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static double time;
        static GameObject pressed;
        static Vector2 pointer;

        /// <summary>Every Debug.Log* line; the engine prints nothing itself.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Stand-ins with static state clear it here.</summary>
        public static event Action OnReset;

        /// <summary>The folder that stands for the network: STANDIN_NET while it names an existing folder, else null (offline).</summary>
        internal static string Net
        {
            get
            {
                string net = Environment.GetEnvironmentVariable("STANDIN_NET");
                return string.IsNullOrEmpty(net) || !System.IO.Directory.Exists(net) ? null : net;
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray())
            {
                Kill(g);
            }
            roots.Clear();
            starts.Clear();
            routines.Clear();
            doomed.Clear();
            timers.Clear();
            frame = 0;
            time = 0;
            pressed = null;
            Input.Reset();
            Resources.cache.Clear();
            // Each reset reseeds Random with 0, so every run draws the same sequence. Unity seeds
            // Random differently at startup.
            Random.InitState(0);
            EventSystem.current = null;
            EventSystem.overUI = false;
            Graphic.defaultMaterial = new Material();
            OnReset?.Invoke();
            Log.Clear();
        }

        public static void Frame()
        {
            frame++;
            // Simulated time advances exactly 1/30 s per frame, whatever real time has passed
            // (frame 3 gives 0.1 s, frame 30 gives 1 s). Unity's player takes time from the
            // measured length of each real frame.
            time = frame / 30.0;
            var due = timers.Where(t => t.due <= time + Epsilon).OrderBy(t => t.due).ToList();
            timers.RemoveAll(t => t.due <= time + Epsilon);
            foreach (var t in due)
            {
                Guard(t.action);
            }
            Input.Step();
            for (int i = 0; i < starts.Count; i++)
            {
                MonoBehaviour m = starts[i];
                if (m.live && !m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            starts.Clear();
            foreach (MonoBehaviour m in Scene<MonoBehaviour>())
            {
                if (m.live && m.started)
                {
                    Call(m, "Update");
                }
            }
            StepRoutines(false);
            StepRoutines(true);
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
        }

        public static void Run(float seconds)
        {
            double end = time + seconds - Epsilon;
            while (time < end)
            {
                Frame();
            }
        }

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Later(Action action) => After(0, action);

        /// <summary>Runs the action on the first frame at or after that much simulated time from now.</summary>
        public static void After(float seconds, Action action) => timers.Add((time + seconds, action));

        /// <summary>The log so far, a line each, and clears it.</summary>
        public static string DrainLog()
        {
            lock (Log)
            {
                string s = string.Concat(Log.Select(line => line + "\n"));
                Log.Clear();
                return s;
            }
        }

        /// <summary>Names separated by '/', '*' matching any one name, from any active object down; first match depth-first.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return roots.ToArray().Select(g => FindFrom(g, names)).FirstOrDefault(g => g != null);
        }

        static GameObject FindFrom(GameObject g, string[] names)
        {
            if (!g.active)
            {
                return null;
            }
            return Match(g, names, 0) ?? g.transform.children.Select(t => FindFrom(t.gameObject, names)).FirstOrDefault(x => x != null);
        }

        static GameObject Match(GameObject g, string[] names, int i)
        {
            if (!g.active || (names[i] != "*" && names[i] != g.name))
            {
                return null;
            }
            if (i == names.Length - 1)
            {
                return g;
            }
            return g.transform.children.Select(t => Match(t.gameObject, names, i + 1)).FirstOrDefault(x => x != null);
        }

        /// <summary>The active objects under each Canvas, indented, with texts, sprites and disabled buttons.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in roots.ToArray())
            {
                Show(g, -1, sb);
            }
            return sb.ToString();
        }

        /// <summary>depth is -1 until a Canvas is found.</summary>
        static void Show(GameObject g, int depth, StringBuilder sb)
        {
            if (!g.active)
            {
                return;
            }
            depth = depth < 0 && g.GetComponent<Canvas>() == null ? -1 : depth + 1;
            if (depth >= 0)
            {
                Text text = g.GetComponent<Text>();
                Image image = g.GetComponent<Image>();
                Button button = g.GetComponent<Button>();
                sb.Append(' ', depth * 2).Append(g.name);
                sb.Append(text != null ? " \"" + text.text + "\"" : "");
                sb.Append(image != null && image.enabled ? " [" + (image.sprite != null ? image.sprite.name : "") + "]" : "");
                sb.Append(button != null && !button.interactable ? " (disabled)\n" : "\n");
            }
            foreach (Transform t in g.transform.children)
            {
                Show(t.gameObject, depth, sb);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour m in Scene<MonoBehaviour>())
            {
                Call(m, "OnApplicationQuit");
            }
        }

        /// <summary>Pointer down, up and click on the object at once, then its Button's onClick if interactable.</summary>
        public static void Tap(GameObject go)
        {
            PointerEventData e = Press(go);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, e, ExecuteEvents.pointerClickHandler);
            Button b = go.GetComponent<Button>();
            if (b != null && b.isActiveAndEnabled && b.IsInteractable())
            {
                Guard(b.onClick.Invoke);
            }
        }

        /// <summary>Pointer down on the object now; a touch begins at its position on the next frame.</summary>
        public static void Down(GameObject go)
        {
            ExecuteEvents.Execute(go, Press(go), ExecuteEvents.pointerDownHandler);
            pressed = go;
            Vector2 p = pointer;
            Input.steps.Enqueue(() => Input.SetTouch(TouchPhase.Began, p));
        }

        public static void Move(float x, float y)
        {
            Vector2 p = pointer = new Vector2(x, y);
            Input.steps.Enqueue(() =>
            {
                if (Input.list.Count > 0)
                {
                    Input.SetTouch(TouchPhase.Moved, p);
                }
                else
                {
                    Input.mousePosition = p;
                }
            });
            if (pressed != null)
            {
                ExecuteEvents.Execute(pressed, Pointer(pressed), ExecuteEvents.dragHandler);
            }
        }

        public static void Up()
        {
            Input.steps.Enqueue(() =>
            {
                if (Input.list.Count > 0)
                {
                    Input.SetTouch(TouchPhase.Ended, Input.list[0].position);
                }
            });
            if (pressed != null)
            {
                ExecuteEvents.Execute(pressed, Pointer(pressed), ExecuteEvents.pointerUpHandler);
            }
            pressed = null;
        }

        /// <summary>Mouse button 0 down at a screen point on the next frame; not over UI.</summary>
        public static void Click(float x, float y)
        {
            EventSystem.overUI = false;
            Input.steps.Enqueue(() =>
            {
                Input.mousePosition = new Vector3(x, y, 0);
                Input.down = true;
            });
        }

        /// <summary>A touch, not over UI, from (540, 960) moving by (dx, dy) over the next five frames.</summary>
        public static void Swipe(float dx, float dy)
        {
            EventSystem.overUI = false;
            var start = new Vector2(540, 960);
            var step = new Vector2(dx, dy) / 3;
            Input.steps.Enqueue(() => Input.SetTouch(TouchPhase.Began, start));
            for (int i = 1; i <= 3; i++)
            {
                Vector2 p = start + step * i;
                Input.steps.Enqueue(() => Input.SetTouch(TouchPhase.Moved, p));
            }
            Input.steps.Enqueue(() => Input.SetTouch(TouchPhase.Ended, start + step * 3));
        }

        /// <summary>GetKeyDown is true during the next frame only.</summary>
        public static void Key(KeyCode key) => Input.nextKeys.Add(key);

        static PointerEventData Press(GameObject go)
        {
            EventSystem.overUI = true;
            EventSystem.current?.SetSelectedGameObject(go);
            pointer = go.transform.position;
            return Pointer(go);
        }

        static PointerEventData Pointer(GameObject go)
        {
            return new PointerEventData(EventSystem.current) { position = pointer, pointerPress = go, eligibleForClick = true };
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Calls a message method (no parameter, or one taking arg), logging what it throws.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m != null)
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                Guard(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null));
            }
        }

        /// <summary>The most derived method of that name with at most one parameter, any access.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void ChildrenChanged(Transform t)
        {
            if (t != null && t.go.scene)
            {
                t.go.SendMessage("OnTransformChildrenChanged");
            }
        }

        /// <summary>Every component of type T in the scene, depth-first from the roots.</summary>
        internal static List<T> Scene<T>()
        {
            var found = new List<T>();
            foreach (GameObject g in roots.ToArray())
            {
                found.AddRange(g.GetComponentsInChildren<T>(true));
            }
            return found;
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
            routines.RemoveAll(c => c.done);
        }

        /// <summary>Destroys now: OnDisable/OnDestroy, then the object leaves its parent.</summary>
        static void Kill(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject g)
            {
                Transform parent = g.transform._parent;
                Wreck(g);
                g.transform.Detach();
                ChildrenChanged(parent);
            }
            else if (o is Component c && !(c is Transform))
            {
                Wreck(c);
                c.go.components.Remove(c);
            }
        }

        static void Wreck(GameObject g)
        {
            foreach (Transform t in g.transform.children.ToArray())
            {
                Wreck(t.gameObject);
            }
            foreach (Component c in g.components.ToArray())
            {
                Wreck(c);
            }
            g.destroyed = true;
        }

        static void Wreck(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.live)
                {
                    m.live = false;
                    Call(m, "OnDisable");
                }
                if (m.awoken)
                {
                    Call(m, "OnDestroy");
                }
                m.StopAllCoroutines();
            }
            c.destroyed = true;
        }
    }
}
