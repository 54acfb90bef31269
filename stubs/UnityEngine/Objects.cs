// Unity engine stand-in: game objects, components, textures, resources and the log. It draws and
// renders nothing; it holds what the scripts read and write.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Player.objects.Add(this);
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>Adds the component and sends it OnEnable, as Unity does.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Player.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)(object)component;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Player.objects.Find(o => o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs the routine to its first yield at once; the player resumes it later.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartCoroutine(routine);
        }
    }

    public class Camera : Component
    {
        public Camera()
        {
            if (mainCamera == null)
                mainCamera = this;
        }

        /// <summary>The first camera made.</summary>
        public static Camera mainCamera { get; internal set; }
    }

    public class Renderer : Component
    {
        readonly Material shared = new Material();

        public Material material
        {
            get { return shared; }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A texture of the picture's size: a PNG's header gives it, anything else is 8 x 8.</summary>
        internal static Texture2D FromBytes(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
        }

        static int BigEndian(byte[] data, int at)
        {
            return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The file Resources/PATH.* beside the program: text for .xml and .txt, else a picture.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (extension == ".xml" || extension == ".txt")
                    return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
                Texture2D picture = Texture2D.FromBytes(File.ReadAllBytes(file));
                picture.name = Path.GetFileNameWithoutExtension(file);
                return picture;
            }
            return null;
        }
    }

    public static class Debug
    {
        static readonly Dictionary<string, DateTime> printed = new Dictionary<string, DateTime>();

        /// <summary>
        /// Prints the message as it comes. Like the collapse of Unity's console, a message that was
        /// printed less than a second ago is not printed again, so per-frame logs don't flood it.
        /// </summary>
        public static void Log(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (printed)
            {
                DateTime now = DateTime.UtcNow, last;
                if (printed.TryGetValue(text, out last) && now - last < TimeSpan.FromSeconds(1))
                    return;
                printed[text] = now;
                Console.WriteLine(text);
            }
        }
    }
}
