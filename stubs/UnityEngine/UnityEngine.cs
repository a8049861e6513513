// Stand-in for the Unity engine, not the engine itself: only the members that the scripts call,
// plus what the example needs to play the engine's part (building a scene, sending messages and
// playing frames through Engine.PlayFrame). There is no physics and no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Makes a new object named after the original plus "(Clone)" at the given position.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            return clone;
        }

        /// <summary>
        /// Takes the object out of its parent once t scaled seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            Engine.destroys.Add(((GameObject)obj, Engine.clock + t));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the named method, private too, on each of this object's behaviours that has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Setting it moves this object into the new parent's children.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetChildCount()
        {
            return children.Count;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        internal void Call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, AnyInstance);
            if (method != null)
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        /// <summary>
        /// Runs the named method at once up to its first yield; the frames resume it from there.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            Routine routine = new Routine { name = methodName };
            routine.body = (IEnumerator)GetType().GetMethod(methodName, AnyInstance).Invoke(this, null);
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>
        /// Ends every coroutine of that name on this behaviour.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            routines.RemoveAll(routine => routine.name == methodName);
        }

        internal void ResumeCoroutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && Engine.clock >= routine.resumeAt)
                {
                    Step(routine);
                }
            }
        }

        void Step(Routine routine)
        {
            if (routine.body.MoveNext() && routines.Contains(routine))
            {
                WaitForSeconds wait = routine.body.Current as WaitForSeconds;
                routine.resumeAt = Engine.clock + (wait == null ? 0f : wait.seconds);
            }
            else
            {
                routines.Remove(routine);
            }
        }

        class Routine
        {
            public string name;
            public IEnumerator body;
            public double resumeAt;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularDrag;
    }

    public class HingeJoint2D : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;
        public float emissionRate;
        public float gravityModifier;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The scene's camera: the one made last.
        /// </summary>
        public static Camera main;
        public float orthographicSize;

        public Camera()
        {
            main = this;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y); } }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity { get { return new Quaternion { w = 1f }; } }

        /// <summary>
        /// Rotation by z degrees about z, then x about x, then y about y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double half = Math.PI / 360;
            double cx = Math.Cos(x * half), sx = Math.Sin(x * half);
            double cy = Math.Cos(y * half), sy = Math.Sin(y * half);
            double cz = Math.Cos(z * half), sz = Math.Sin(z * half);
            return new Quaternion
            {
                x = (float)(cy * sx * cz + sy * cx * sz),
                y = (float)(sy * cx * cz - cy * sx * sz),
                z = (float)(cy * cx * sz - sy * sx * cz),
                w = (float)(cy * cx * cz + sy * sx * sz)
            };
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        /// <summary>
        /// The frame's seconds times timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The art is missing: a blank placeholder object of that name.
        /// </summary>
        public static Object Load(string path)
        {
            return new GameObject(path);
        }
    }

    /// <summary>
    /// Ints kept in a plain text file in the working directory, read on first use and written by
    /// Save().
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        static PlayerPrefs()
        {
            if (File.Exists(FileName))
            {
                foreach (string line in File.ReadAllLines(FileName))
                {
                    string[] pair = line.Split('=');
                    values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key)
        {
            int value;
            values.TryGetValue(key, out value);
            return value;
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    /// <summary>
    /// The stand-in's own frame loop, in place of the engine's player loop.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Scaled seconds played so far.
        /// </summary>
        internal static double clock;
        internal static readonly List<(GameObject obj, double at)> destroys = new List<(GameObject obj, double at)>();

        /// <summary>
        /// Plays one frame of the given seconds over the active objects under the scene's roots:
        /// Start once for each new behaviour, Update on every behaviour, then the coroutines and
        /// timed Destroys that are due.
        /// </summary>
        public static void PlayFrame(IEnumerable<GameObject> scene, float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in scene)
            {
                Collect(root, behaviours);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.Call("Update", null);
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.ResumeCoroutines();
            }
            foreach (var due in destroys.FindAll(pending => pending.at <= clock))
            {
                destroys.Remove(due);
                due.obj.transform.parent = null;
            }
        }

        static void Collect(GameObject obj, List<MonoBehaviour> behaviours)
        {
            if (obj.activeSelf)
            {
                behaviours.AddRange(obj.components.OfType<MonoBehaviour>().Where(behaviour => behaviour.enabled));
                for (int i = 0; i < obj.transform.GetChildCount(); i++)
                {
                    Collect(obj.transform.GetChild(i).gameObject, behaviours);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The build's scene count, which the example sets.
        /// </summary>
        public static int sceneCountInBuildSettings { get; set; } = 1;
    }
}
