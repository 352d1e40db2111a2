// Stand-in for Unity's object model, written from the calls in src/; not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of all the scene holds; once destroyed, an object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy();
            copy.transform.position = position;
            return copy;
        }

        // Goes at the end of the frame, or after t seconds of scaled time.
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null) Engine.doomed.Add((obj, Time.time + t));
        }

        static bool gone(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => (object)a == (object)b || gone(a) && gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool asset;

        /// <summary>
        /// An asset (a prefab) stays out of the scene and gets no messages; Instantiate copies it in.
        /// </summary>
        public GameObject(string name, bool asset = false)
        {
            this.name = name;
            this.asset = asset;
            transform = AddComponent<Transform>();
            if (!asset) Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // As in Unity, an object that goes inactive loses its coroutines.
            Engine.coroutines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!asset) Engine.Send(c, "Awake");
            return c;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag };
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
                if (!(c is Transform)) copy.Attach(c.Clone());
            return copy;
        }

        /// <summary>
        /// Finds an active object by name, or by a path such as "Canvas/inAppStore".
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject g in Engine.scene)
            {
                if (!g.activeInHierarchy || g.name != path[0]) continue;
                Transform found = g.transform;
                for (int i = 1; i < path.Length && (object)found != null; i++)
                    found = found.children.Find(t => t.gameObject.activeInHierarchy && t.name == path[i]);
                if ((object)found != null) return found.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.scene.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Calls the named method on each of the object's MonoBehaviours; the host reports contacts
        /// this way.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray()) Engine.Send(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs to the first yield at once.
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, routine = routine });

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(r => r.routine == routine);
    }

    /// <summary>
    /// Holds world positions only: a parent does not move its children.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }
}
