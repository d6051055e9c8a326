// A plain stand-in for the Unity engine, not the engine: objects, components and the transform
// tree, written from how src/ uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object target) => Engine.doomed.Add((GameObject)target);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Clones the object with its children and components. References to parts of the
        /// original point, in the clone, at the clone's own parts; the clone gets Awake at once.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone((GameObject)(Object)original, map);
            clone.name += "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var component in map.Values.OfType<Component>().ToList()) {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object value = field.GetValue(component);
                        if (value is Object part && map.TryGetValue(part, out var own)) {
                            field.SetValue(component, own);
                        } else if (value is Object[] parts) {
                            var copy = (Object[])parts.Clone();
                            for (int i = 0; i < copy.Length; i++) {
                                if (copy[i] is Object p && map.TryGetValue(p, out var o)) copy[i] = o;
                            }
                            field.SetValue(component, copy);
                        }
                    }
                }
            }
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>().ToList()) Engine.Awake(behaviour);
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            foreach (var component in original.components.Where(c => !(c is Transform))) {
                var copy = (Component)component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in original.transform.children) {
                Clone(child.gameObject, map).transform.parent = clone.transform;
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>A new object is live in the scene until Engine.MakePrefab takes it out.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Finds only live objects of the scene and those kept across loads.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    /// <summary>Rotations are about z only, as in this game.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>Setting it keeps the local position and rotation.</summary>
        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Moves in the object's own space.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Calls the named method, private ones too, after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invocations.Add(new Engine.Invocation { behaviour = this, method = methodName, due = Engine.time + time, repeatRate = repeatRate });
    }
}
