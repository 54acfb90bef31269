/*
 * Drives the investment-area screen through the scene host. Each test picks a language, shows the
 * camera an area's address, then taps, drags or waits and checks what the last frame drew. The
 * gallery tests also count photo requests logged to the console and work with the GalleryManager
 * component directly. The small-screen class runs the details on a 300-pixel-high screen so that
 * the content has to scroll.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class InvestmentInfoTests : SceneTest
{
    const string NorthPark = "http://invest.example/en/investment-areas/3,north-park";

    [Fact]
    public void AreaCodeOpensTheScreenWithThatAreasDetailsInThePickedLanguage()
    {
        OpenArea("english", NorthPark, "North Industrial Park");
        Assert.Null(Drawn("crosshairTexture"));
        Assert.NotNull(Drawn("INVESTMENT AREA"));
        GuiCall caption = Drawn("Area"), value = Drawn("12.5 ha");
        // The value's top must match the caption's bottom to one decimal place, so "12.5 ha" sits
        // directly under "Area".
        Assert.Equal(caption.rect.yMax, value.rect.y, 1);
        Assert.True(Drawn("Location").rect.y < caption.rect.y);
        Assert.NotNull(Drawn("4 km to the A1 motorway"));
    }

    [Fact]
    public void UnknownAreaShowsTheErrorText()
    {
        OpenArea("english", "http://invest.example/en/investment-areas/99,nowhere", "Could not download the area's details");
        Assert.Null(Drawn("Location"));
    }

    [Fact]
    public void CloseButtonBringsMainScreenBack()
    {
        OpenArea("polski", NorthPark, "Park Przemysłowy Północ");
        host.Tap(120f, 760f);
        host.Wait(1f);
        Assert.Null(Drawn("Park Przemysłowy Północ"));
        Assert.NotNull(Drawn("crosshairTexture"));
    }

    [Fact]
    public void GalleryPagesThroughThePhotosWrappingAtBothEndsDownloadingEachWhenFirstShown()
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured for the whole test so the photo requests can be counted
        // afterwards. The synchronized wrapper serializes writes coming from several threads, and
        // finally puts the original writer back for later tests.
        Console.SetOut(TextWriter.Synchronized(log));
        try
        {
            OpenArea("english", NorthPark, "North Industrial Park");
            GalleryManager gallery = Component<GalleryManager>();
            host.Tap(360f, 760f);
            WaitFor(() => Drawn("downloaded") != null);
            host.Wait(1f);
            Assert.Null(Drawn("North Industrial Park"));
            Texture2D first = gallery.CurrentImage;
            host.Tap(450f, 400f);
            Assert.NotNull(Drawn("Downloading information..."));
            WaitFor(() => Drawn("downloaded") != null);
            host.Tap(450f, 400f);
            WaitFor(() => Drawn("downloaded") != null);
            Texture2D third = gallery.CurrentImage;
            // There are three photos, so this third forward tap wraps to the first. Assert.Same
            // needs the very same texture, so the photo is not fetched again; the tap at the left
            // edge then wraps back to the third.
            host.Tap(450f, 400f);
            Assert.Same(first, gallery.CurrentImage);
            host.Tap(20f, 400f);
            Assert.Same(third, gallery.CurrentImage);
            Assert.NotNull(Drawn("downloaded"));
        }
        finally
        {
            Console.SetOut(console);
        }
        // Each of the three photos must be requested exactly once, though the first and third were
        // shown twice.
        foreach (int photo in new[] { 1, 2, 3 })
            Assert.Single(Regex.Matches(log.ToString(), "GET [^ ]*/photos/north-park-" + photo + ".png"));
    }

    [Fact]
    public void GalleryManagerPutsEachDownloadIntoItsOwnOffersPhotoOfThatUrl()
    {
        const string photos = "http://download.investment-portal.example/photos/";
        GalleryManager gallery = Component<GalleryManager>();
        InvestmentInfo north = new InvestmentInfo { position = 3 }, south = new InvestmentInfo { position = 7 };
        north.photo_urls.AddRange(new[] { "", photos + "north-park-2.png" });
        south.photo_urls.Add(photos + "south-meadow-1.png");
        gallery.loadInvestmentInfo(north);
        Assert.Equal(north.photo_urls.Count, north.photos.Count);
        gallery.showImage(0);
        gallery.loadInvestmentInfo(south);
        // The wait ends as soon as either list's first photo reports a download. South's must
        // still be "default", so a download begun for north may only land in north's list.
        WaitFor(() => north.photos[0].name == "downloaded" || south.photos[0].name == "downloaded");
        Assert.Equal("default", south.photos[0].name);
    }
}

public class SmallScreenInvestmentInfoTests : SceneTest
{
    public SmallScreenInvestmentInfoTests() : base(300)
    {
    }

    [Fact]
    public void DetailsTallerThanTheScreenScrollByDragWithinTheirEnds()
    {
        OpenArea("english", "http://invest.example/en/investment-areas/3,north-park", "North Industrial Park");
        float top = Drawn("North Industrial Park").rect.y;
        // After this overshooting drag the background must end at the 300-pixel screen bottom, and
        // the reverse drag puts the title back at its starting y, so scrolling stops at both ends.
        host.Drag(240f, 200f, 20f);
        host.Wait(1f);
        Assert.Equal(300f, Drawn("contentsBackgroundTexture").rect.yMax, 1);
        Assert.True(Drawn("North Industrial Park").rect.y < top - 20f);
        host.Drag(240f, 50f, 250f);
        host.Wait(1f);
        Assert.Equal(top, Drawn("North Industrial Park").rect.y, 1);
    }
}
