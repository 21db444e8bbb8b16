// Stand-in for the Unity engine: the scene's objects, their components and transforms. Nothing is
// drawn; the host builds the scene in code and runs its frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Copies the object with its children and components. A field of a copy that points at
        // something inside the original points at its copy instead, and no list is shared.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            collect(original, copies);
            foreach (object copy in copies.Values)
            {
                for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.FieldType.IsValueType)
                        {
                            field.SetValue(copy, remap(field.GetValue(copy), copies));
                        }
                    }
                }
            }
            GameObject result = (GameObject)copies[original];
            result.name = original.name + "(Clone)";
            result.transform.parent = parent;
            return result;
        }

        public static void Destroy(GameObject obj)
        {
            // Removes the object from its parent's or the root list at once, so it drops out of
            // the same frame's later lookups. Unity instead delays destruction until after the
            // current Update loop.
            obj.transform.siblings().Remove(obj);
        }

        static void collect(GameObject obj, Dictionary<object, object> copies)
        {
            copies[obj] = obj.MemberwiseClone();
            foreach (Component component in obj.components)
            {
                copies[component] = component.MemberwiseClone();
            }
            foreach (GameObject child in obj.transform.children)
            {
                collect(child, copies);
            }
        }

        static object remap(object value, Dictionary<object, object> copies)
        {
            if (value != null && copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is IList list)
            {
                IList listCopy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (value is Array)
                    {
                        listCopy[i] = remap(list[i], copies);
                    }
                    else
                    {
                        listCopy.Add(remap(list[i], copies));
                    }
                }
                return listCopy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal List<Component> components = new List<Component>();
        bool active = true;

        // A new object is a root of the scene. Passing typeof(RectTransform) gives it a
        // RectTransform as its transform, as UI objects have.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform is looked for in the types; any other type passed is ignored
            // here, unlike Unity, which adds each listed component to the new object.
            Transform transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // Finds an active object whose parents are all active.
        public static GameObject Find(string name)
        {
            return find(name, Engine.roots);
        }

        static GameObject find(string name, List<GameObject> objects)
        {
            foreach (GameObject obj in objects)
            {
                if (obj.active)
                {
                    GameObject found = obj.name == name ? obj : find(name, obj.transform.children);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the coroutine at once up to its first yield; after that, one step a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (Engine.step(routine))
            {
                Engine.coroutines.Add(routine);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition, localEulerAngles;
        internal List<GameObject> children = new List<GameObject>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                siblings().Remove(gameObject);
                parentTransform = value;
                siblings().Add(gameObject);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index].transform;
        }

        internal List<GameObject> siblings()
        {
            return parentTransform == null ? Engine.roots : parentTransform.children;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        // Moves along the object's own axes: the angles turn the step about z, then x, then y.
        public void Translate(Vector3 translation)
        {
            float z = Mathf.PI / 180 * localEulerAngles.z, x = Mathf.PI / 180 * localEulerAngles.x, y = Mathf.PI / 180 * localEulerAngles.y;
            Vector3 v = new Vector3(translation.x * Mathf.Cos(z) - translation.y * Mathf.Sin(z), translation.x * Mathf.Sin(z) + translation.y * Mathf.Cos(z), translation.z);
            v = new Vector3(v.x, v.y * Mathf.Cos(x) - v.z * Mathf.Sin(x), v.y * Mathf.Sin(x) + v.z * Mathf.Cos(x));
            v = new Vector3(v.x * Mathf.Cos(y) + v.z * Mathf.Sin(y), v.y, v.z * Mathf.Cos(y) - v.x * Mathf.Sin(y));
            localPosition = localPosition + v;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
