/*
 * Drives the app's screens through the scene host: the loading screen after a language is picked,
 * the help and info screens opened from the footer, help scrolling, the F1 frame-rate label, codes
 * that are not area addresses, and the layout of translated text.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : SceneTest
{
    [Fact]
    public void LanguageButtonShowsLoadingThenMainScreenAfterLoadingTime()
    {
        host.Click("english");
        host.Wait(1f);
        Assert.Null(Drawn("english"));
        // One second after the click the language buttons are gone, and an element with empty
        // content, 100 to 150 wide, is drawn instead of the main screen. 1.5 s later it is gone
        // and the main screen shows.
        Assert.InRange(Drawn("").rect.width, 100f, 150f);
        Assert.Null(Drawn("crosshairTexture"));
        host.Wait(1.5f);
        Assert.Null(Drawn(""));
        Assert.NotNull(Drawn("crosshairTexture"));
        Assert.NotNull(Drawn("helpButtonBackgroundTexture"));
    }

    [Theory]
    [InlineData(120f, "POMOC")]
    [InlineData(360f, "INFO")]
    public void FooterButtonOpensItsScreenWhoseCloseButtonBringsMainScreenBack(float x, string title)
    {
        PickLanguage("polski");
        // Footer taps at x 120 and 360 open help and info, and the tap at 240 closes either one.
        host.Tap(x, 760f);
        host.Wait(1f);
        Assert.NotNull(Drawn(title));
        Assert.Null(Drawn("crosshairTexture"));
        host.Tap(240f, 760f);
        host.Wait(1f);
        Assert.Null(Drawn(title));
        Assert.NotNull(Drawn("crosshairTexture"));
    }

    [Fact]
    public void DragScrollsHelpContentWithInertiaWithinItsEnds()
    {
        PickLanguage("polski");
        host.Tap(120f, 760f);
        host.Wait(1f);
        float top = Drawn("01").rect.y;
        host.Drag(240f, 600f, 450f);
        // Read right after release, the text has moved at least the 150 pixels dragged. In the
        // following second it moves on by more than 10 more, which is the inertia.
        float released = Drawn("01").rect.y;
        Assert.True(released <= top - 150f);
        host.Wait(1f);
        Assert.True(Drawn("01").rect.y < released - 10f);
        // Dragging far past either end stops the content either with its background's bottom on
        // the 800-pixel screen bottom or with "01" back at its starting y.
        host.Drag(240f, 700f, 100f);
        host.Wait(1f);
        Assert.Equal(800f, Drawn("contentBackgroundTexture").rect.yMax, 1);
        host.Drag(240f, 150f, 650f);
        host.Wait(1f);
        Assert.Equal(top, Drawn("01").rect.y, 1);
    }

    [Fact]
    public void F1ShowsAndHidesTheFpsLabel()
    {
        host.Key(KeyCode.F1);
        Assert.Contains(GUI.lastFrame, call => call.content.EndsWith(" fps [F1: on/off]"));
        host.Key(KeyCode.F1);
        Assert.DoesNotContain(GUI.lastFrame, call => call.content.EndsWith(" fps [F1: on/off]"));
    }

    [Fact]
    public void CodeThatIsNotAnAreaAddressLeavesTheScanner()
    {
        PickLanguage("polski");
        const string other = "http://invest.example/en/contact";
        host.ShowQr(other);
        // target_http taking the address shows the code was read; even so, the scanner stays and
        // no area screen appears.
        WaitFor(() => Component<InvestmentInfoScreen>().target_http == other);
        host.Wait(1f);
        Assert.NotNull(Drawn("crosshairTexture"));
        Assert.Null(Drawn("TEREN INWESTYCYJNY"));
    }

    [Theory]
    [InlineData("polski", "APLIKACJA NA TELEFONY Z FOTOKODAMI 2D", "Ściągnij i uruchom aplikację", "Kontakt w sprawie inwestycji:")]
    [InlineData("english", "APPLICATION FOR PHONES WITH 2D PHOTOCODES", "Download and start the app", "Contact regarding investments:")]
    [InlineData("deutsch", "ANWENDUNG FÜR TELEFONE MIT 2D-FOTOCODES", "Laden Sie die App herunter und starten Sie sie", "Kontakt für Investitionen:")]
    public void PickedLanguageTranslatesTheScreensAndLaysThemOutOnTheTranslatedText(string button, string title, string step, string contact)
    {
        PickLanguage(button);
        AssertMeasured(title);
        host.Tap(120f, 760f);
        host.Wait(1f);
        AssertMeasured(step);
        host.Tap(240f, 760f);
        host.Wait(1f);
        host.Tap(360f, 760f);
        host.Wait(1f);
        Assert.NotNull(Drawn(contact));
    }

    static void AssertMeasured(string text)
    {
        GuiCall label = Drawn(text);
        // The label's height must be what GUIStyle measures for the translated text at the label's
        // width, so the layout follows the picked language's text.
        Assert.Equal(new GUIStyle().CalcHeight(new GUIContent(text), label.rect.width), label.rect.height);
    }
}
