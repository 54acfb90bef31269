using System;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test on the scene as the host builds it, with frames as fast as they go, the portal stand-in
/// reached as the proxy, and no dictionary left from another test. The scene quits after the test.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly SceneHost host;

    static SceneTest()
    {
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Portal.Listen(0));
    }

    protected SceneTest(int height = 800)
    {
        GlobalInfo.setDictionary("<localization/>");
        host = new SceneHost(480, height) { realTime = false };
        host.Frame();
    }

    public void Dispose()
    {
        host.Quit();
    }

    protected void PickLanguage(string button)
    {
        host.Click(button);
        host.Wait(3f);
    }

    /// <summary>Picks the language, shows the camera the address and waits until the screen shows the text.</summary>
    protected void OpenArea(string language, string address, string shown)
    {
        PickLanguage(language);
        host.ShowQr(address);
        WaitFor(() => Drawn(shown) != null);
        host.ShowQr("");
    }

    protected static T Component<T>()
    {
        return GameObject.Find("Main Camera").GetComponent<T>();
    }

    /// <summary>The last frame's call that shows this text or texture, or null.</summary>
    protected static GuiCall Drawn(string content)
    {
        return GUI.lastFrame.FirstOrDefault(call => call.content == content);
    }

    /// <summary>Runs frames until the condition holds, for downloads and the camera's thread.</summary>
    protected void WaitFor(Func<bool> condition)
    {
        for (DateTime end = DateTime.UtcNow.AddSeconds(15); !condition(); Thread.Sleep(5))
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            host.Frame();
        }
    }
}
