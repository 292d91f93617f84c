// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform); not the real engine. Only what the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object is taken off its parent here and then kept. Unity keeps only root
            // objects or components on them, and for a child it only logs a warning.
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            go.transform.SetParent(null);
            Engine.scene.Remove(go);
            if (!Engine.kept.Contains(go)) Engine.kept.Add(go);
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            Engine.suspend++;
            GameObject copy = Engine.Copy(source, map);
            foreach (Object o in map.Values)
            {
                if (o is Component component) Engine.Remap(component, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.suspend--;
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return (T)map[original];
        }

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.scene.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed) return false;
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            if (c is MonoBehaviour b && Engine.suspend == 0 && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (List<GameObject> roots in new[] { Engine.scene, Engine.kept })
            {
                foreach (GameObject root in roots)
                {
                    GameObject found = Engine.FindActive(root, name);
                    if (found != null) return found;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        // Resets what a copy made by Instantiate must not share with its original.
        internal virtual void Cloned() { }
        internal Component Clone() { Component c = (Component)MemberwiseClone(); c.Cloned(); return c; }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && Engine.suspend == 0 && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(b);
                    else Engine.Call(b, "OnDisable", null);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void Cloned() { awoken = false; started = false; }

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Engine.timers.Add(new Engine.Timer(this, methodName, Time.time + time, -1)); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer(this, methodName, Time.time + time, repeatRate));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive. Unity refuses in that case,
            // logs an error and runs nothing.
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines() { Engine.routines.RemoveAll(c => c.owner == this); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int startFrame;
        internal float resumeAt;
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            // World position and rotation here leave out every localScale, so a scaled parent does
            // not stretch its children's offsets. In Unity, a parent's scale multiplies the
            // child's local position.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction);
        }

        public Transform Find(string n)
        {
            // Only a direct child with the exact name matches. Unity's Transform.Find also takes a
            // path such as "a/b" and walks down it.
            foreach (Transform child in children)
            {
                if (child.name == n) return child;
            }
            return null;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = gameObject;
            bool before = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            else Engine.scene.Remove(go);
            Engine.kept.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else Engine.scene.Add(go);
            // Only position and rotation are kept. With worldPositionStays, Unity also adjusts
            // localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Engine.ActiveChanged(go, before);
        }
    }
}
