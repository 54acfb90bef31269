/*
 * The investment portal stand-in, in place of the city's portal that can't be reached here. It is
 * reached as an HTTP proxy (or directly; the host is ignored) and answers
 *   .../Logic/Services/ExternalData.php?type=IAData&investment_area=N&lang=L
 * with the area's XML from areas.xml and responseCode 0, or responseCode 1 and no area for an
 * unknown area, language or type; and /photos/NAME, where a photo URL in areas.xml ends so, with
 * the blank placeholder photo.png. Anything else is 404. It prints a line a request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

public static class Portal
{
    public static void Main(string[] args)
    {
        int port = Listen(args.Length > 0 ? int.Parse(args[0]) : 8090);
        Console.WriteLine("portal stand-in listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Serves 127.0.0.1:port (0 for any free port) on a background thread; returns the port.</summary>
    public static int Listen(int port)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        XmlDocument areas = new XmlDocument();
        areas.Load(Path.Combine(folder, "areas.xml"));
        byte[] photo = File.ReadAllBytes(Path.Combine(folder, "photo.png"));
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(client.GetStream(), areas, photo);
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine("portal stand-in: " + e.Message);
                    }
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Answer(NetworkStream stream, XmlDocument areas, byte[] photo)
    {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string[] request = (reader.ReadLine() ?? "").Split(' ');
        while (!string.IsNullOrEmpty(reader.ReadLine()))
        {
        }
        string target = request.Length > 1 ? request[1] : "/";
        Uri uri = new Uri(new Uri("http://portal/"), target);
        int status = 200;
        string type = "text/xml; charset=utf-8";
        byte[] body;
        if (uri.AbsolutePath.EndsWith("/Logic/Services/ExternalData.php"))
            body = new UTF8Encoding(false).GetBytes(AreaAnswer(areas, uri.Query).OuterXml);
        else if (uri.AbsolutePath.StartsWith("/photos/") && IsPhoto(areas, uri.AbsolutePath))
        {
            type = "image/png";
            body = photo;
        }
        else
        {
            status = 404;
            type = "text/plain";
            body = Encoding.ASCII.GetBytes("not found\n");
        }
        Console.WriteLine(request[0] + " " + target + " " + status);
        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
            + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head, 0, head.Length);
        stream.Write(body, 0, body.Length);
    }

    static XmlDocument AreaAnswer(XmlDocument areas, string query)
    {
        Dictionary<string, string> asked = new Dictionary<string, string> { { "type", "" }, { "investment_area", "" }, { "lang", "" } };
        foreach (string pair in query.TrimStart('?').Split('&'))
        {
            int equals = pair.IndexOf('=');
            if (equals > 0)
                asked[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
        }
        XmlElement found = null;
        foreach (XmlElement area in areas.GetElementsByTagName("investmentArea"))
        {
            if (asked["type"] == "IAData" && area.GetAttribute("id") == asked["investment_area"] && area.GetAttribute("lang") == asked["lang"])
                found = area;
        }
        XmlDocument answer = new XmlDocument();
        answer.AppendChild(answer.CreateXmlDeclaration("1.0", "UTF-8", null));
        XmlNode response = answer.AppendChild(answer.CreateElement("response"));
        response.AppendChild(answer.CreateElement("responseCode")).InnerText = found == null ? "1" : "0";
        if (found != null)
            ((XmlElement)response.AppendChild(answer.ImportNode(found, true))).RemoveAllAttributes();
        return answer;
    }

    static bool IsPhoto(XmlDocument areas, string path)
    {
        foreach (XmlNode url in areas.GetElementsByTagName("photo"))
        {
            if (url.InnerText.EndsWith(path))
                return true;
        }
        return false;
    }
}
