// Unity engine stand-in: WWW, an HTTP GET through System.Net.WebClient (so the http_proxy setting
// reaches it), and WebCamTexture, a camera that sees the frame the host shows it.
using System;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        volatile bool done;
        byte[] bytes;

        public WWW(string url)
        {
            WebClient client = new WebClient();
            client.DownloadDataCompleted += (sender, e) =>
            {
                if (e.Error != null)
                    error = e.Error.Message;
                else
                    bytes = e.Result;
                done = true;
                client.Dispose();
            };
            client.DownloadDataAsync(new Uri(url));
        }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>Null on success, else the failure's message.</summary>
        public string error { get; private set; }

        public string text
        {
            get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return bytes == null ? null : Texture2D.FromBytes(bytes); }
        }
    }

    public class WebCamTexture : Texture
    {
        Color32[] shown;
        Color32[] white;

        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }

        /// <summary>Until its first frame comes, the camera reports a placeholder size, 16 x 16.</summary>
        public void Play()
        {
            if (width == 0)
                width = height = 16;
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }

        /// <summary>For the host: the frame the camera sees from now on, rows bottom-up; null for nothing.</summary>
        public void Show(Color32[] frame)
        {
            shown = frame;
        }

        /// <summary>
        /// The frame shown, or a white one where there is none of the camera's size. The first frame
        /// comes with the first read, and the size is the requested one from then on.
        /// </summary>
        public Color32[] GetPixels32()
        {
            width = requestedWidth;
            height = requestedHeight;
            Color32[] frame = shown;
            if (frame != null && frame.Length == width * height)
                return frame;
            if (white == null || white.Length != width * height)
            {
                white = new Color32[width * height];
                for (int i = 0; i < white.Length; i++)
                    white[i] = new Color32(255, 255, 255, 255);
            }
            return white;
        }
    }
}
