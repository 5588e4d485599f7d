// Stand-in for the Unity engine's GameObject (UnityEngine): the object model (activation, components, scenes), working.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isTemplate;
        internal Scene.State sceneState;
        internal bool activeSelfFlag = true;
        private Transform transformComponent;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isTemplate = Engine.buildingTemplate > 0;
            if (!isTemplate)
            {
                sceneState = SceneManager.SceneForNewObjects();
                Engine.objects.Add(this);
            }
            transformComponent = new Transform();
            AttachComponent(transformComponent);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => transformComponent;

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf
        {
            get => activeSelfFlag;
            internal set => activeSelfFlag = value;
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Scene scene => new Scene(transformComponent.root.gameObject.sceneState);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || isDestroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (activeInHierarchy != was)
            {
                if (value)
                {
                    Engine.Activated(this);
                }
                else
                {
                    Engine.Deactivated(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        internal Component AddComponentInternal(Type componentType, bool wake)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(transformComponent is RectTransform))
                {
                    var rect = new RectTransform();
                    transformComponent.MoveTo(rect);
                    components[components.IndexOf(transformComponent)] = rect;
                    rect.go = this;
                    transformComponent = rect;
                }
                return transformComponent;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            if (wake && component is MonoBehaviour mb && activeInHierarchy)
            {
                Engine.Wake(mb);
            }
            return component;
        }

        private void AttachComponent(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity's CreatePrimitive also gives the object a mesh of the chosen shape, a default
            // material and a matching collider; this stub adds only a MeshFilter, whose mesh stays
            // null, and a MeshRenderer.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    result.Add(t);
                }
            }
            for (int i = 0; i < transformComponent.childCount; i++)
            {
                transformComponent.GetChild(i).gameObject.Collect(result, includeInactive);
            }
        }
    }
}
