// A plain stand-in for the Unity engine, not Unity itself: the host side of the player loop. It
// loads a scene's objects (every Awake, then every Start) and steps one frame at a time, so that the
// start and the tests can drive the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Hosts the player loop for the scripts: LoadScene has SceneManager.build create the objects,
    /// then wakes and starts them, and Frame advances one fixed-length frame. Instantiate arrives
    /// through Clone, which copies a prefab's tree and its public or SerializeField fields.
    /// </summary>
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> dying = new HashSet<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static float fixedTime;

        /// <summary>Seconds of unscaled time in one frame.</summary>
        public static float frameTime = 0.02f;

        /// <summary>Drops every object, builds the named scene through SceneManager.build, then runs every Awake and then every Start.</summary>
        public static void LoadScene(string sceneName)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            dying.Clear();
            routines.Clear();
            Physics.Reset();
            SceneManager.pending = null;
            SceneManager.active.name = sceneName;
            SceneManager.build(sceneName);
            List<MonoBehaviour> behaviours = Behaviours(objects);
            // Unity calls OnEnable on each active behaviour right after its Awake; this stub never
            // sends OnEnable.
            behaviours.ForEach(Awaken);
            behaviours.ForEach(Begin);
        }

        /// <summary>One frame: FixedUpdate and physics for each fixed step that scaled time has reached, then
        /// Update, coroutines, destroys, and a scene load that was asked for.</summary>
        public static void Frame()
        {
            Time.frameTime = frameTime;
            fixedTime += frameTime * Time.timeScale;
            while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            // Unity follows Update with LateUpdate every frame; this stub sends no LateUpdate.
            Broadcast("Update");
            foreach (Routine routine in routines.ToList())
            {
                routine.wait -= Time.deltaTime;
                // In Unity a coroutine also stops when its GameObject is deactivated; in this stub
                // only a destroyed owner ends it.
                if (routine.owner.Gone || routine.wait <= 0 && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (GameObject gone in dying.ToList())
            {
                Remove(gone);
            }
            dying.Clear();
            if (SceneManager.pending != null)
            {
                LoadScene(SceneManager.pending);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
            return new Coroutine();
        }

        /// <summary>Runs the routine to its next yield; WaitForSeconds waits in scaled time, anything else a frame.</summary>
        private static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
            routine.wait = routine.body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in Behaviours(new[] { target }))
            {
                Begin(behaviour);
                Call(behaviour, message, argument);
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours(objects))
            {
                if (behaviour.gameObject.activeInHierarchy && !behaviour.Gone)
                {
                    Begin(behaviour);
                    Call(behaviour, message);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from) =>
            from.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        private static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>Start comes before a behaviour's first FixedUpdate, Update or trigger message.</summary>
        private static void Begin(MonoBehaviour behaviour)
        {
            Awaken(behaviour);
            if (!behaviour.started)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        /// <summary>Calls the script's method of that name, private or not; an exception is logged, as Unity does.</summary>
        private static void Call(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            (Type, string) key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message);

        private static void Remove(GameObject gone)
        {
            foreach (Transform child in gone.transform)
            {
                Remove(child.gameObject);
            }
            // Unity sends OnDestroy to the scripts of a destroyed object; this stub sends none.
            gone.destroyed = true;
            objects.Remove(gone);
            gone.transform.SetParent(null);
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Behaviours(map.Values.OfType<GameObject>()).ForEach(Awaken);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields that are not readonly.</summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        field.SetValue(to, Copy(field.GetValue(from), map));
                    }
                }
            }
        }

        /// <summary>Each list and array becomes a copy of its own; references into the prefab point at the clone's own.</summary>
        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object reference:
                    return map.TryGetValue(reference, out Object own) ? own : reference;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Copy(item, map));
                    }
                    return listCopy;
                default:
                    // A field holding a plain serializable class keeps the prefab's own instance,
                    // shared with the clone, whereas Unity gives the clone a copy of it.
                    return value;
            }
        }
    }
}
