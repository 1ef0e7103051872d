// Stand-in for UnityEngine.GameObject: a named node with components, active state and a tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal int sceneHandle;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] bool active = true;

        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity throws when the layer is outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Unity gives such an object a plain Transform, not a RectTransform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = EngineLoop.CurrentSceneHandle;
            EngineLoop.Register(this);
            // Every object gets a RectTransform, so that UI code can read sizeDelta from any of them.
            components.Add(new RectTransform { gameObject = this });
        }

        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (Type type in types)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed)
                {
                    return false;
                }
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public SceneManagement.Scene scene
        {
            get { return SceneManagement.SceneManager.GetSceneByHandle(transform.root.gameObject.sceneHandle); }
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            EngineLoop.OnActiveChanged(this, wasActive);
        }

        public bool CompareTag(string tag)
        {
            // This stub only compares strings, while Unity reports an error when the tag is not
            // defined.
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            // This stub searches inactive parents too, while Unity's overload without
            // includeInactive only returns components on active objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Register(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            return EngineLoop.FindGameObject(name);
        }

        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                EngineLoop.SendMessage(c, methodName);
            }
        }
    }
}
