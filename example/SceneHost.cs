// The scene host, the program's start: builds the scene that Unity's scene file held on the engine
// stand-in, runs 30 frames a second and takes commands from standard input, one a line:
//   wait S | tap X Y | drag X Y1 Y2 | click TEXT | key F1 | qr TEXT | qr | look | quit
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using ZXing;
using ZXing.Common;

public class SceneHost
{
    public const float FrameTime = 1f / 30f;

    /// <summary>Frames keep to real time; when false they run as fast as they can.</summary>
    public bool realTime = true;

    readonly GameObject displayPlane;
    DateTime nextFrame = DateTime.UtcNow;

    public SceneHost(int width, int height)
    {
        Player.Reset();
        Screen.width = width;
        Screen.height = height;
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        Fill(mainCamera.AddComponent<TouchEmulator>());
        Fill(mainCamera.AddComponent<WbFpsDisplay>());
        Fill(mainCamera.AddComponent<LanguageScreen>());
        Fill(mainCamera.AddComponent<LoadingScreen>());
        Fill(mainCamera.AddComponent<MainScreen>());
        Fill(mainCamera.AddComponent<HelpScreen>());
        Fill(mainCamera.AddComponent<InfoScreen>());
        Fill(mainCamera.AddComponent<InvestmentInfoScreen>());
        Fill(mainCamera.AddComponent<GalleryScreen>());
        Fill(mainCamera.AddComponent<GalleryManager>());
        GameObject qrCamera = new GameObject("QR_camera");
        displayPlane = new GameObject("display_plane");
        displayPlane.AddComponent<Renderer>();
        qrCamera.AddComponent<qrCam>().display_plane = displayPlane;
        qrCamera.AddComponent<QrController>();
    }

    /// <summary>
    /// The art is missing: each public Texture field gets a blank placeholder named after the field,
    /// each public GUIStyle field a style whose backgrounds are such placeholders.
    /// </summary>
    static void Fill(MonoBehaviour behaviour)
    {
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Texture) || field.FieldType == typeof(Texture2D))
                field.SetValue(behaviour, Placeholder(field.Name));
            else if (field.FieldType == typeof(GUIStyle))
            {
                GUIStyle style = new GUIStyle();
                style.normal.background = Placeholder(field.Name + ".normal");
                style.active.background = Placeholder(field.Name + ".active");
                field.SetValue(behaviour, style);
            }
        }
    }

    static Texture2D Placeholder(string name)
    {
        return new Texture2D(64, 64) { name = name };
    }

    public void Frame()
    {
        if (realTime)
        {
            TimeSpan early = nextFrame - DateTime.UtcNow;
            if (early > TimeSpan.Zero)
                Thread.Sleep(early);
            nextFrame = DateTime.UtcNow.AddSeconds(FrameTime);
        }
        Player.Frame(FrameTime);
    }

    public void Wait(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
            Frame();
    }

    /// <summary>Moves the mouse to a GUI point (origin top left) and sets the left button, for one frame.</summary>
    void Mouse(float x, float y, bool down)
    {
        Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
        Input.mouseButton0 = down;
        Frame();
    }

    public void Tap(float x, float y)
    {
        Mouse(x, y, true);
        Mouse(x, y, false);
    }

    public void Drag(float x, float y1, float y2)
    {
        const int steps = 10;
        for (int step = 0; step <= steps; step++)
            Mouse(x, y1 + (y2 - y1) * step / steps, true);
        Mouse(x, y2, false);
    }

    public void Click(string text)
    {
        GUILayout.clicked = text;
        Frame();
    }

    public void Key(KeyCode key)
    {
        Input.ReleaseKey(key);
        Frame();
    }

    /// <summary>The camera now sees a QR code of the text in the middle of a white frame; "" for nothing.</summary>
    public void ShowQr(string text)
    {
        WebCamTexture camera = (WebCamTexture)displayPlane.renderer.material.mainTexture;
        if (text == "")
        {
            camera.Show(null);
            return;
        }
        int side = Math.Min(camera.width, camera.height) * 3 / 4;
        BitMatrix code = new ZXing.QrCode.QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, side, side);
        Color32[] frame = new Color32[camera.width * camera.height];
        int left = (camera.width - code.Width) / 2, top = (camera.height - code.Height) / 2;
        for (int y = 0; y < camera.height; y++)
        {
            for (int x = 0; x < camera.width; x++)
            {
                int cx = x - left, cy = y - top;
                bool dark = cx >= 0 && cy >= 0 && cx < code.Width && cy < code.Height && code[cx, cy];
                byte value = dark ? (byte)0 : (byte)255;
                frame[(camera.height - 1 - y) * camera.width + x] = new Color32(value, value, value, 255);
            }
        }
        camera.Show(frame);
    }

    public void Look()
    {
        foreach (GuiCall call in GUI.lastFrame)
            Console.WriteLine(call);
    }

    public void Quit()
    {
        Player.Quit();
    }

    /// <summary>Runs one command line; false for quit.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "tap":
                float[] point = Numbers(rest);
                Tap(point[0], point[1]);
                break;
            case "drag":
                float[] path = Numbers(rest);
                Drag(path[0], path[1], path[2]);
                break;
            case "click":
                Click(rest);
                break;
            case "key":
                Key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                break;
            case "qr":
                ShowQr(rest);
                break;
            case "look":
                Look();
                break;
            case "quit":
                return false;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    static float[] Numbers(string text)
    {
        return Array.ConvertAll(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
            word => float.Parse(word, CultureInfo.InvariantCulture));
    }

    public static void Main(string[] args)
    {
        SceneHost host = args.Length >= 2 ? new SceneHost(int.Parse(args[0]), int.Parse(args[1])) : new SceneHost(480, 800);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!host.Execute(line))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }
        host.Quit();
    }
}
