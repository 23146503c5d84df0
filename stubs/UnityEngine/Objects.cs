// Engine stand-in (UnityEngine API, headless): Object, GameObject, Component, Transform, behaviours and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// A game object is copied with its descendants and components; a material is copied.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
            {
                GameObject source = (GameObject)original;
                GameObject copy = GameObject.copyOf(source, null);
                copy.name = source.name + "(Clone)";
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
                return copy;
            }
            if (original is Material)
            {
                Material material = new Material((Material)original);
                material.name = original.name + "(Clone)";
                return material;
            }
            // Only game objects and materials can be copied here. Unity's Instantiate also accepts
            // components, cloning their whole game object, and other assets, where this stub
            // throws.
            throw new NotSupportedException("Instantiate of " + original.GetType().Name);
        }

        /// <summary>
        /// A game object goes at the end of the frame, with its descendants; a component goes at
        /// once; anything else stays.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity also destroys other objects, such as materials. Here only game objects and
            // non-Transform components are handled, and every other call does nothing. Destroying
            // a Transform is ignored silently, where Unity logs an error.
            if (obj is GameObject)
            {
                GameObject gameObject = (GameObject)obj;
                gameObject.markDestroyed();
                Host.destroyQueue.Add(gameObject);
            }
            else if (obj is Component && !(obj is Transform))
            {
                // Unity waits until the current frame's update loop ends before it removes a
                // component. This stub takes it out of its object's component list at once, so a
                // GetComponent later in the same frame no longer finds it.
                Component component = (Component)obj;
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// The body is empty, so nothing is marked. In Unity the target survives the loading of a
        /// new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Components of the type, or a subclass, on scene objects whose own active flag is set.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in Host.objects)
            {
                if (!gameObject.active)
                {
                    continue;
                }
                foreach (Component component in gameObject.components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";

        internal List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool destroyed;

        private bool isActive = true;
        private Transform ownTransform;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            inScene = true;
            Host.objects.Add(this);
        }

        /// <summary>
        /// The object's own flag; a child is not switched off with its parent.
        /// </summary>
        public bool active
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Unity runs Awake on a behaviour during AddComponent when its object is active. Here
        /// attach only queues it in Host.pending, so Awake has not run when this returns.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T));
            attach(component);
            return component;
        }

        /// <summary>
        /// On this object and all its descendants, depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            collect(found);
            return found.ToArray();
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        /// <summary>
        /// The first scene object of that name whose active flag is set, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Host.objects)
            {
                if (gameObject.active && gameObject.name == name)
                {
                    return gameObject;
                }
            }
            return null;
        }

        private void collect<T>(List<T> found) where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)component);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.collect(found);
            }
        }

        /// <summary>
        /// Puts the component on this object; a behaviour waits for its Awake and Start.
        /// </summary>
        private void attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour)
            {
                Host.pending.Add((MonoBehaviour)component);
            }
        }

        internal void markDestroyed()
        {
            destroyed = true;
            foreach (Transform child in transform.children)
            {
                child.gameObject.markDestroyed();
            }
        }

        /// <summary>
        /// Takes the object and its descendants out of the scene.
        /// </summary>
        internal void leaveScene()
        {
            inScene = false;
            Host.objects.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.leaveScene();
            }
        }

        /// <summary>
        /// A new scene object like the source, with copies of its components and descendants,
        /// placed under parent at the source's local position and rotation.
        /// </summary>
        internal static GameObject copyOf(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.active = source.active;
            copy.tag = source.tag;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                copy.attach(component.copyFor(copy));
            }
            foreach (Transform child in source.transform.children)
            {
                copyOf(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool destroyed;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public Renderer renderer
        {
            get { return gameObject.renderer; }
        }

        public Animation animation
        {
            get { return gameObject.animation; }
        }

        public Collider collider
        {
            get { return gameObject.collider; }
        }

        public ParticleEmitter particleEmitter
        {
            get { return gameObject.particleEmitter; }
        }

        public ParticleSystem particleSystem
        {
            get { return gameObject.particleSystem; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// A field-by-field copy on another object. Slot lists of renderers and animations are
        /// the copy's own.
        /// </summary>
        internal Component copyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.destroyed = false;
            if (copy is MonoBehaviour)
            {
                ((MonoBehaviour)copy).awoken = false;
                ((MonoBehaviour)copy).started = false;
            }
            if (copy is Renderer)
            {
                ((Renderer)copy).materialSlots = (Material[])((Renderer)copy).materialSlots.Clone();
            }
            if (copy is Animation)
            {
                ((Animation)copy).states = new Dictionary<string, AnimationState>();
            }
            return copy;
        }
    }

    /// <summary>
    /// Position and rotation relative to the parent; world values compose the parent chain
    /// (scale is not kept).
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        private Vector3 ownLocalPosition;
        private Quaternion ownLocalRotation = Quaternion.identity;

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return ownLocalPosition; }
            set { ownLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return ownLocalRotation; }
            set { ownLocalRotation = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? ownLocalPosition : parentTransform.position + parentTransform.rotation * ownLocalPosition; }
            set { ownLocalPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? ownLocalRotation : parentTransform.rotation * ownLocalRotation; }
            set { ownLocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return ownLocalRotation.eulerAngles; }
            set { ownLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>
        /// Turns forward towards the point, keeping up towards Vector3.up.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.magnitude > 1e-5f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        /// <summary>
        /// Turns by the Euler angles about the object's own axes.
        /// </summary>
        public void Rotate(Vector3 eulerAngles)
        {
            ownLocalRotation = ownLocalRotation * Quaternion.Euler(eulerAngles);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Script base: Host.Frame finds Awake, Start, Update, OnGUI and OnApplicationQuit by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped. In Unity it sets where the script appears in the editor's
        /// Component menu.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
