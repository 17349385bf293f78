// Stand-in for the Unity player: the frame loop (Awake, Start, Update, coroutines, deferred Destroy,
// await continuations on the loop's thread) and, as there is no renderer here, a text screen that
// prints the visible scene and reads typed commands.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static TextWriter Output = Console.Out;
        /// <summary>Commands a scene adds beside click, type, key and wait: name, then the rest of the line.</summary>
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();
        /// <summary>Engine systems run at the start of every frame, before the scripts.</summary>
        internal static readonly List<Action> Systems = new List<Action>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static int frameCount;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly LoopContext context = new LoopContext();
        static string shownScreen;

        /// <summary>
        /// These are wall-clock seconds, which also advance during a frame, unlike Unity's
        /// Time.time, which stays fixed within a frame.
        /// </summary>
        internal static float time => (float)clock.Elapsed.TotalSeconds;

        /// <summary>Loads a new scene: the given objects, built and wired, enter it and wake.</summary>
        public static void Load(params GameObject[] sceneRoots)
        {
            roots.Clear();
            routines.Clear();
            Commands.Clear();
            shownScreen = null;
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (GameObject root in sceneRoots)
            {
                Add(root, null);
            }
        }

        internal static void Add(GameObject gameObject, Transform parent)
        {
            gameObject.transform.SetParent(parent);
            if (parent == null)
            {
                gameObject.inScene = true;
                roots.Add(gameObject);
            }
            Awaken(gameObject);
        }

        internal static void Awaken(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform)
            {
                Awaken(child.gameObject);
            }
        }

        internal static IEnumerable<GameObject> Visible()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject gameObject = stack.Pop();
                if (!gameObject.activeSelf)
                {
                    continue;
                }
                yield return gameObject;
                for (int i = gameObject.transform.childCount - 1; i >= 0; i--)
                {
                    stack.Push(gameObject.transform.GetChild(i).gameObject);
                }
            }
        }

        internal static List<MonoBehaviour> Behaviours() => Visible().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Systems.ForEach(Safe);
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            // Routines keep running after their owner is destroyed or its object is deactivated,
            // unlike Unity, which stops them then.
            foreach (var routine in routines.Where(r => r.resumeAt <= time).ToList())
            {
                routines.Remove(routine);
                Step(routine.owner, routine.routine);
            }
            for (int pending = context.queue.Count; pending > 0 && context.queue.TryDequeue(out var work); pending--)
            {
                Safe(() => work.callback(work.state));
            }
            keysDown.Clear();
            // Destroyed objects get no OnDestroy call, unlike Unity, which sends OnDestroy to each
            // script of a destroyed object.
            foreach (Object obj in destroyed.ToList())
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    roots.Remove(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            destroyed.Clear();
            frameCount++;
        }

        /// <summary>Runs frames and applies one typed command a frame until the input ends.</summary>
        public static void Run(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = input.ReadLine()) != null;)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            for (Frame(), Show(); !lines.IsCompleted; Frame(), Show())
            {
                if (lines.TryTake(out string line, 10))
                {
                    Output.WriteLine("> " + line);
                    Command(line);
                }
            }
        }

        /// <summary>click N|NAME, type N|NAME TEXT (NAME: an object's name or the text it shows), key KEYCODE, wait SECONDS, or a scene's own command.</summary>
        public static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', 3);
            Safe(() =>
            {
                switch (words[0])
                {
                    case "click":
                        Click(Find(words[1]));
                        break;
                    case "type":
                        string text = words.Length > 2 ? words[2] : "";
                        GameObject field = Find(words[1]);
                        if (field.GetComponent<TMP_InputField>() is TMP_InputField input) input.text = text;
                        else if (field.GetComponent<Text>() is Text label) label.text = text;
                        else if (field.GetComponent<TMP_Text>() is TMP_Text tmpLabel) tmpLabel.text = text;
                        break;
                    case "key":
                        keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                        break;
                    case "wait":
                        float end = time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                        while (time < end)
                        {
                            Frame();
                            Show();
                            Thread.Sleep(10);
                        }
                        break;
                    case "":
                        break;
                    default:
                        if (!Commands.TryGetValue(words[0], out Action<string> command))
                        {
                            throw new CommandError("unknown command: " + words[0]);
                        }
                        command(line.Trim().Substring(words[0].Length).Trim());
                        break;
                }
            });
        }

        static GameObject Find(string target)
        {
            List<GameObject> visible = Visible().ToList();
            GameObject found = int.TryParse(target, out int number) && number >= 1 && number <= visible.Count
                ? visible[number - 1]
                : visible.FirstOrDefault(g => g.name == target || g.GetComponent<Text>()?.text == target || g.GetComponent<TMP_Text>()?.text == target);
            return found ?? throw new CommandError("nothing shown as " + target);
        }

        /// <summary>The click goes to the nearest object, from the one hit upwards, that takes clicks.</summary>
        static void Click(GameObject hit)
        {
            for (Transform current = hit.transform; current != null; current = current.parent)
            {
                bool handled = false;
                foreach (Component component in current.gameObject.components.ToList())
                {
                    handled |= component is Button || component is Toggle || component is IPointerClickHandler;
                    if (component is Button button) button.onClick.Invoke();
                    if (component is Toggle toggle) toggle.isOn = !toggle.isOn;
                    if (component is IPointerClickHandler handler) handler.OnPointerClick(new PointerEventData());
                }
                if (handled)
                {
                    return;
                }
            }
        }

        /// <summary>Each visible object, numbered and indented by depth, with what it shows.</summary>
        public static string Screen()
        {
            var screen = new StringBuilder("---- screen ----\n");
            int number = 0;
            foreach (GameObject gameObject in Visible())
            {
                int depth = 0;
                for (Transform t = gameObject.transform.parent; t != null; t = t.parent) depth++;
                string indent = new string(' ', 2 * depth);
                screen.Append($"{++number,3} {indent}{gameObject.name}");
                foreach (Component component in gameObject.components)
                {
                    string shown = component switch
                    {
                        TMP_InputField input => $" [{input.text}]",
                        Text text => $" \"{text.text}\"",
                        TMP_Text text => $" \"{text.text}\"",
                        Image image => $" <{image.sprite?.name}>",
                        Toggle toggle => toggle.isOn ? " (on)" : " (off)",
                        _ => ""
                    };
                    screen.Append(shown.Replace("\n", "\n    " + indent));
                }
                screen.Append('\n');
            }
            return screen.ToString();
        }

        static void Show()
        {
            string screen = Screen();
            if (screen != shownScreen)
            {
                shownScreen = screen;
                Output.Write(screen);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Step(owner, routine);
            return new Coroutine();
        }

        static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool running = false;
            Safe(() => running = routine.MoveNext());
            if (running)
            {
                // A yielded value other than WaitForSeconds, a nested coroutine included, resumes
                // next frame, unlike Unity, which waits for a yielded coroutine to finish.
                float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
                routines.Add((owner, routine, time + wait));
            }
        }

        internal static void Post(Action work) => context.Post(_ => work(), null);

        static void Call(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    // A message method written as an iterator only returns an enumerator, which is
                    // dropped here, so its body never runs. Unity runs an IEnumerator Start as a
                    // coroutine.
                    Safe(() => method.Invoke(behaviour, null));
                    return;
                }
            }
        }

        /// <summary>As in Unity, an exception thrown by a script is printed and the loop goes on.</summary>
        internal static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception thrown = e is TargetInvocationException ? e.InnerException : e;
                Output.WriteLine(thrown is CommandError ? thrown.Message : thrown.ToString());
            }
        }

        sealed class CommandError : Exception
        {
            internal CommandError(string message) : base(message) { }
        }

        sealed class LoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));
        }
    }
}
