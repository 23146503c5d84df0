// Engine stand-in (UnityEngine API, headless): cameras, rays and box colliders, renderers and materials, animation and particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A pinhole camera looking along its transform's forward; screen origin bottom-left.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which renders the camera's view into its
        /// target.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// x, y in pixels from the bottom-left; z is the depth along the camera's forward.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = focalLength();
            return new Vector3(Screen.width / 2f + f * local.x / local.z, Screen.height / 2f + f * local.y / local.z, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float f = focalLength();
            Vector3 local = new Vector3((position.x - Screen.width / 2f) / f, (position.y - Screen.height / 2f) / f, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        private float focalLength()
        {
            return (float)(Screen.height / 2.0 / Math.Tan(fieldOfView * Math.PI / 360.0));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider on an active scene object that the ray enters, from outside.
        /// Boxes are axis-aligned at the object's position plus center; rotation and scale are
        /// ignored.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (GameObject gameObject in Host.objects)
            {
                if (!gameObject.active)
                {
                    continue;
                }
                foreach (Component component in gameObject.components)
                {
                    BoxCollider box = component as BoxCollider;
                    float distance;
                    if (box != null && box.entry(ray, out distance) && (!hit || distance < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo.collider = box;
                        hitInfo.distance = distance;
                        hitInfo.point = ray.origin + ray.direction * distance;
                    }
                }
            }
            return hit;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Slab test: the distance along the ray where it enters the box.
        /// </summary>
        internal bool entry(Ray ray, out float distance)
        {
            Vector3 middle = transform.position + center;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { middle.x - Math.Abs(size.x) / 2, middle.y - Math.Abs(size.y) / 2, middle.z - Math.Abs(size.z) / 2 };
            float[] high = { middle.x + Math.Abs(size.x) / 2, middle.y + Math.Abs(size.y) / 2, middle.z + Math.Abs(size.z) / 2 };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0)
                {
                    if (origin[i] < low[i] || origin[i] > high[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (low[i] - origin[i]) / direction[i];
                float t2 = (high[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0)
            {
                return false;
            }
            distance = near;
            return true;
        }
    }

    /// <summary>
    /// Holds material slots. Reading material fills an empty first slot with a new material, as the
    /// engine hands out one for a renderer's asset; materials are the slots as they were set.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;

        internal Material[] materialSlots = new Material[0];

        /// <summary>
        /// The first read fills an empty slot but never copies it. Unity instead copies the shared
        /// material so that edits reach only this renderer. Here the slot's own object comes back,
        /// so a material set on several renderers changes for all of them.
        /// </summary>
        public Material material
        {
            get
            {
                if (materialSlots.Length == 0)
                {
                    materialSlots = new Material[1];
                }
                if (materialSlots[0] == null)
                {
                    materialSlots[0] = new Material();
                }
                return materialSlots[0];
            }
            set
            {
                if (materialSlots.Length == 0)
                {
                    materialSlots = new Material[1];
                }
                materialSlots[0] = value;
            }
        }

        /// <summary>
        /// Returns the slot array itself, so writing into it changes the slots. Unity instead gives
        /// a new array of copied materials.
        /// </summary>
        public Material[] materials
        {
            get { return materialSlots; }
            set { materialSlots = value; }
        }

        public Material sharedMaterial
        {
            get { return materialSlots.Length == 0 ? null : materialSlots[0]; }
            set { material = value; }
        }
    }

    public class Material : Object
    {
        public Shader shader;

        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// Same shader and colours.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        /// <summary>
        /// Clear when the colour was never set.
        /// </summary>
        public Color GetColor(string propertyName)
        {
            Color color;
            return colors.TryGetValue(propertyName, out color) ? color : Color.clear;
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (KeyValuePair<string, Color> pair in source.colors)
            {
                colors[pair.Key] = pair.Value;
            }
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always makes a new shader with the given name. Unity returns null for a name it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>
    /// Plays nothing; clip holds the name last given to Play or CrossFade, empty after Stop.
    /// </summary>
    public class Animation : Behaviour
    {
        public bool playAutomatically = true;
        public string clip = string.Empty;

        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// An unknown name adds and returns a new state in this stub, unlike Unity, which gives
        /// null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    states[name] = state;
                }
                return state;
            }
        }

        /// <summary>
        /// Always returns true, unlike Unity, which returns false when no clip of that name can be
        /// played.
        /// </summary>
        public bool Play(string animation)
        {
            clip = animation;
            return true;
        }

        public void CrossFade(string animation)
        {
            clip = animation;
        }

        public void Stop()
        {
            clip = string.Empty;
        }

        public void SyncLayer(int layer)
        {
        }
    }

    public class AnimationState
    {
        public int layer;
        public bool enabled;
        public float time;
        public float normalizedTime;
        public float speed = 1;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }
}
