/*
 * Unit tests for parts that run without the scene: parsing area addresses and building the portal
 * query from them, the language dictionaries, the easing curves and the vertical move animation
 * that uses them, the mouse-driven touch emulator, colour conversions, and saving and reloading a
 * localization dictionary.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Scheme and path match regardless of case, the language segment is optional and anything
    /// after the comma is ignored. https, a missing scheme, another path, no id, a dash for the
    /// comma and a non-numeric id are rejected.
    /// </summary>
    [Theory]
    [InlineData("http://invest.example/en/investment-areas/3,north-park", 3)]
    [InlineData("HTTP://invest.example/Investment-Areas/12,a/b", 12)]
    [InlineData("https://invest.example/en/investment-areas/3,north-park", -1)]
    [InlineData("invest.example/en/investment-areas/3,north-park", -1)]
    [InlineData("http://invest.example/en/areas/3,north-park", -1)]
    [InlineData("http://invest.example/en/investment-areas", -1)]
    [InlineData("http://invest.example/en/investment-areas/3-north-park", -1)]
    [InlineData("http://invest.example/en/investment-areas/three,north-park", -1)]
    public void HelperAcceptsOnlyHttpAreaAddressesWithANumericId(string url, int id)
    {
        // IsValidUrl must agree with whether CreateQrCodeDataFromUrl returns null, and an accepted
        // address carries the number before the comma as its id.
        Assert.Equal(id != -1, Helper.IsValidUrl(url));
        QrCodeData data = Helper.CreateQrCodeDataFromUrl(url);
        Assert.Equal(id, data == null ? -1 : data.id);
    }

    [Fact]
    public void HelperAsksThePortalInThePickedLanguage()
    {
        GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.DE);
        string url = Helper.QrCodeToXmlUrl(Helper.CreateQrCodeDataFromUrl("http://invest.example/de/investment-areas/7,x"));
        // Polish is picked again before the assertion, so a failing check does not leave German
        // picked for later tests.
        GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.PL);
        Assert.EndsWith("ExternalData.php?type=IAData&investment_area=7&lang=de", url);
    }

    [Fact]
    public void PolishDropsTheDictionaryOfTheLanguagePickedBefore()
    {
        GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.EN);
        Assert.Equal("HELP", GlobalInfo.translate("POMOC"));
        GlobalInfo.setLanguage(GlobalInfo.AppLanguageType.PL);
        // After switching to Polish, translate returns its argument unchanged, so the English
        // entries loaded before must be gone.
        Assert.Equal("POMOC", GlobalInfo.translate("POMOC"));
    }

    /// <summary>
    /// The cases fit t*t for the accelerating curve and 1-(1-t)^2 for the slowing one. For the
    /// combined curve they fit 2t^2 up to the midpoint and 1-2(1-t)^2 after it: 2*0.25^2 is 0.125
    /// and 1-2*0.25^2 is 0.875.
    /// </summary>
    [Theory]
    [InlineData(0, 0.5f, 0.5f)]
    [InlineData(1, 0.5f, 0.25f)]
    [InlineData(2, 0.5f, 0.75f)]
    [InlineData(3, 0.25f, 0.125f)]
    [InlineData(3, 0.75f, 0.875f)]
    [InlineData(3, 1f, 1f)]
    public void EasingCurvesMapTimeToProgress(int curve, float time, float progress)
    {
        AnimationProgress[] curves = { new LinearAnimationProgress(), new AccelerateAnimationProgress(),
            new SlowdownAnimationProgress(), new AccelerateAndSlowdownAnimationProgress() };
        Assert.Equal(progress, curves[curve].TimeProgressToProgress(time), 5);
    }

    [Fact]
    public void VerticalMoveAnimationMovesAlongItsCurveThenFinishesAtTheEnd()
    {
        VerticalMoveAnimation animation = new VerticalMoveAnimation(1f, 100f, 0f);
        List<float> moves = new List<float>();
        List<float> finishes = new List<float>();
        animation.OnMoveEvent += (sender, y) => moves.Add(y);
        animation.OnMoveFinishedEvent += (sender, y) => finishes.Add(y);
        animation.Update(0.5f);
        Assert.Empty(moves);
        animation.Play();
        animation.Update(0.5f);
        // A second Play mid-run does not restart the animation. Moving from 100 to 0 over one
        // second on the default curve, 0.5 s gives 100-100*0.5^2 = 75, and the next 0.25 s gives
        // 100-100*0.75^2 = 43.75.
        animation.Play();
        animation.Update(0.25f);
        Assert.Equal(new[] { 75f, 43.75f }, moves);
        animation.Update(0.25f);
        Assert.Equal(new[] { 0f }, finishes);
        Assert.False(animation.InProgress());
        animation.SetParameters(2f, 0f, 10f);
        animation.SetProgressFunction(new LinearAnimationProgress());
        animation.Play();
        animation.Update(0.5f);
        // The update that reached the end raised only the finished event, so the third move is the
        // first of the new linear run: 0 + 10 * 0.5/2 = 2.5.
        Assert.Equal(2.5f, moves[2], 5);
    }

    /// <summary>
    /// Records each touch call and holds a press only when its area contains the point, reporting
    /// that through pressed.
    /// </summary>
    class Element : TouchableElement
    {
        public Rect area;
        public bool held;
        public List<string> calls = new List<string>();
        public override bool pressed { get { return held; } }

        public override void OnPressedBySingleTouch(Vector3 pt)
        {
            calls.Add("press " + pt.y);
            held = area.Contains(pt);
        }

        public override void OnSingleTouchMoved(Vector3 pt)
        {
            calls.Add("move " + pt.y);
        }

        public override void OnSingleTouchReleased(Vector3 pt)
        {
            calls.Add("release " + pt.y);
            held = false;
        }
    }

    [Fact]
    public void TouchEmulatorSendsATouchToTheFirstElementThatTakesItInGuiCoordinates()
    {
        Player.Reset();
        GameObject gameObject = new GameObject("touch");
        TouchEmulator emulator = gameObject.AddComponent<TouchEmulator>();
        Element top = gameObject.AddComponent<Element>(), bottom = gameObject.AddComponent<Element>(), last = gameObject.AddComponent<Element>();
        top.area = new Rect(0, 0, 480, 400);
        bottom.area = new Rect(0, 400, 480, 400);
        last.area = bottom.area;
        emulator.AddTouchableElement(top);
        emulator.AddTouchableElement(bottom);
        // bottom is registered twice and last shares bottom's area; neither may lead to extra
        // calls.
        emulator.AddTouchableElement(bottom);
        emulator.AddTouchableElement(last);
        foreach (float y in new[] { 100f, 200f })
        {
            Input.mousePosition = new Vector3(10, y, 0);
            Input.mouseButton0 = true;
            Player.Frame(0.1f);
        }
        Input.mouseButton0 = false;
        Player.Frame(0.1f);
        Player.Frame(0.1f);
        // The mouse at y 100 and 200 arrives as 700 and 600, flipped into GUI coordinates. The
        // press goes to top first, which declines it, and then to bottom, which takes it; last
        // never hears of it. The move and release go to bottom alone, and the final frame without
        // the button adds nothing.
        Assert.Equal(new[] { "press 700" }, top.calls);
        Assert.Equal(new[] { "press 700", "move 600", "release 600" }, bottom.calls);
        Assert.Empty(last.calls);
    }

    [Theory]
    [InlineData(1f, 0f, 0f, 0f, 1f, 1f)]
    [InlineData(0f, 1f, 0f, 120f, 1f, 1f)]
    [InlineData(0f, 0f, 0.5f, 240f, 1f, 0.5f)]
    [InlineData(1f, 0f, 0.5f, 330f, 1f, 1f)]
    [InlineData(0.5f, 0.5f, 0.5f, -1f, 0f, 0.5f)]
    [InlineData(0f, 0f, 0f, -1f, 0f, 0f)]
    public void ColorToHSVGivesHueInDegreesSaturationAndValue(float r, float g, float b, float h, float s, float v)
    {
        // Hue is given in degrees, for example red with half blue gives 330. Grey and black have
        // no hue and report -1 with zero saturation.
        Vector3 hsv = new Color(r, g, b, 1f).ColorToHSV();
        Assert.Equal(h, hsv.x, 4);
        Assert.Equal(s, hsv.y, 4);
        Assert.Equal(v, hsv.z, 4);
    }

    [Fact]
    public void ColorToVectorGivesTheChannels()
    {
        Vector4 vector = new Color(0.1f, 0.2f, 0.3f, 0.4f).ColorToVector();
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, new[] { vector.x, vector.y, vector.z, vector.w });
    }

    [Fact]
    public void SaveDictionaryWritesEachLoadedPairAsLoadDictionaryReadsIt()
    {
        string path = Path.GetTempFileName();
        // The temporary file is deleted so that saveDictionary writes to a fresh path, and deleted
        // again before the assertions so that no file is left if they fail.
        File.Delete(path);
        new XmlLocalization("<l><msg><src>POMOC</src><tr>HELP</tr></msg><msg><src>POMOC</src><tr>HELP</tr></msg><msg><src>A &amp; B</src><tr>&lt;C&gt;</tr></msg></l>").saveDictionary(path);
        string[] lines = File.ReadAllLines(path);
        File.Delete(path);
        Assert.Equal(4, lines.Length);
        // Rejoining the saved lines and loading them must give back both translations, including
        // the text with an ampersand and angle brackets.
        XmlLocalization loaded = new XmlLocalization(string.Join("\n", lines));
        Assert.Equal("HELP", loaded.translate("POMOC"));
        Assert.Equal("<C>", loaded.translate("A & B"));
    }
}
