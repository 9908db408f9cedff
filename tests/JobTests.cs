/*
 * Drives the loaded scene through xUnit facts, one per job, checking the results on the generator
 * and interfaceManager components of the main camera. The constructor loads the scene, sets 20
 * iterations, runs a few frames and waits for the first render before any test acts. Tests send
 * command lines through Do, one frame apart, and let time pass with Frames. They call Rendered
 * before reading a texture, since the generator's currentTask must have completed first. Checks
 * read components found by object name, the newest "image(Clone)" texture, or the generator and
 * interface fields.
 */
using System;
using System.IO;
using System.Linq;
using ImageMagick;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>One test a job, then the rules they rest on, on the scene the example loads, driven as the example drives it.</summary>
public class JobTests
{
    private readonly generator gen;
    private readonly interfaceManager im;

    public JobTests()
    {
        Scene.Load();
        gen = Camera.main.GetComponent<generator>();
        im = Camera.main.GetComponent<interfaceManager>();
        // The gradient test's expected 19/20f position rests on this count of 20.
        gen.nbIterations = 20;
        Frames(0.1f);
        Rendered();//a cancelled render reports 1 and would fade a new loader
    }

    /// <summary>Each line, then a frame, as the example takes them.</summary>
    private static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Do(line);
            Engine.Frame(1 / 30f);
        }
    }

    private static void Frames(float seconds)
    {
        // Fixed 1/30 s steps until the summed time reaches seconds, so Frames(1) runs roughly 30
        // frames.
        for (float t = 0; t < seconds; t += 1 / 30f)
            Engine.Frame(1 / 30f);
    }

    /// <summary>Frames until the running render has been shown.</summary>
    private void Rendered()
    {
        // Gives up after 1000 polls of 5 ms each, so a render that never completes ends the wait
        // without failing here; the caller's own assertions then fail instead.
        for (int i = 0; i < 1000 && !gen.currentTask.IsCompleted; i++)
        {
            System.Threading.Thread.Sleep(5);
            Engine.Frame(1 / 30f);
        }
    }

    private static T Shown<T>(string name) => Program.Find(name).GetComponent<T>();
    /// <summary>
    /// Relies on the newest render's object being the last one named "image(Clone)" in
    /// Engine.Objects.
    /// </summary>
    private static Texture2D LastImage() => Engine.Objects.Last(o => o.name == "image(Clone)").GetComponent<SpriteRenderer>().sprite.texture;

    [Fact]
    public void TheViewIsRenderedInTheEscapeTimeColoursOfTheGradient()
    {
        // Keys placed at x=120 and x=520 on the gradient bar land at times 0 and 1 (see the key
        // test: 400 px span from 120), giving a gradient from one colour to the other.
        Do("mouse 120 40", "camera NewGradientKey", "mouse 520 40", "camera NewGradientKey");
        Rendered();
        Texture2D tex = LastImage();
        Assert.Equal((320, 180), (tex.width, tex.height));
        // With nbIterations at 20, the centre pixel must carry the gradient colour at 19/20, while
        // the corner takes the first key's colour at the low end.
        Assert.Equal(gen.colorRange.Evaluate(19 / 20f), tex.GetPixel(160, 90));
        Assert.Equal(im.gradientKeys[0].color, tex.GetPixel(0, 0));
        Assert.NotEqual(tex.GetPixel(0, 0), tex.GetPixel(160, 90));
    }

    [Fact]
    public void ADragKeepsTheGrabbedPointUnderTheCursorAndTheWheelZooms()
    {
        // The drag is 90 px to the right. With orthographicSize 2, the 360 px height spans 4
        // units, so 90 px is one unit and the camera must end at x=-1. The wheel step takes the
        // size from 2 to 1.5.
        Do("mouse 320 180", "down 0", "mouse 410 180", "up 0", "scroll 0.25");
        Frames(2);
        Assert.Equal(-1, Camera.main.transform.position.x, 3);
        Assert.Equal(1.5f, Camera.main.orthographicSize, 2);

        // With the export menu open, a middle-button press and a wheel turn must leave the
        // camera's position and size unchanged.
        Do("exportResX = 64", "exportResY = 36", "camera toggleExportMenu", "down 2", "mouse 320 180", "scroll 0.5");
        Frames(1);
        Assert.Equal(-1, Camera.main.transform.position.x, 3);
        Assert.Equal(1.5f, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void CentreTakesTheCameraToTheOriginWithinASecond()
    {
        Do("mouse 320 180", "down 0", "mouse 500 100", "up 0", "scroll 0.5", "camera centerCamera");
        Frames(1.1f);
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
        Assert.Equal(2, Camera.main.orthographicSize, 3);
    }

    [Fact]
    public void ParametersAreShownAndAppliedWithAQuickPreview()
    {
        Assert.Equal("20", Shown<TMP_InputField>("nbIterFiefd").text);
        // A tolerance of 1 with power 3 is applied as 1 × 10^3 = 1000.
        Do("vectorYFiefd = 0.25", "nbIterFiefd = 30", "toleranceFiefd = 1", "tolerancePowerFiefd = 3", "camera ApplyValues true");
        Assert.Equal((0.25f, 30, 1000f), (gen.startValue.y, gen.nbIterations, gen.tolerance));
        // The quick preview is 80×45, a quarter of the 320×180 full render, which only replaces it
        // once ApplyValues(false) has rendered.
        Assert.Equal((80, 45), (LastImage().width, LastImage().height));
        Do("camera ApplyValues false");
        Rendered();
        Assert.Equal((320, 180), (LastImage().width, LastImage().height));
    }

    [Fact]
    public void AToleranceOver99IsSplitIntoMantissaAndPowerOfTen()
    {
        // 99 stays whole with power 0. 100 becomes 1 × 10^2, but 150 becomes 0.15 × 10^3, so the
        // split does not always keep the mantissa at or above 1.
        foreach ((float tolerance, string mantissa, string power) in new[] { (99f, "99", "0"), (100f, "1", "2"), (150f, "0.15", "3") })
        {
            gen.tolerance = tolerance;
            im.ShowValues();
            Assert.Equal((mantissa, power), (Shown<TMP_InputField>("toleranceFiefd").text, Shown<TMP_InputField>("tolerancePowerFiefd").text));
        }
    }

    [Fact]
    public void SwitchingTheSetSwapsLabelFieldButtonsAndSelector()
    {
        Do("camera SwichType");
        Assert.True(gen.isJulia);
        // In Julia mode the X field shows the constant's -0.8 and the add button edits "constant"
        // instead of "startValue".
        Assert.Equal(("-0.8", "constant"), (Shown<TMP_InputField>("vectorXFiefd").text, Shown<AddSubButton>("addX").fieldName));
        Assert.StartsWith("Valeur de la constante", Shown<TextMeshProUGUI>("vectorLabel").text);
        Frames(0.6f);
        // After 0.6 s the type selector's anchors must have moved to the right half, from 0.5 to
        // 1.
        Assert.Equal((0.5f, 1f), (Shown<RectTransform>("typeSelector").anchorMin.x, Shown<RectTransform>("typeSelector").anchorMax.x));
        Rendered();
        Do("camera SwichType");
        Assert.Equal(("0", "startValue"), (Shown<TMP_InputField>("vectorXFiefd").text, Shown<AddSubButton>("addX").fieldName));
    }

    [Fact]
    public void AHeldButtonChangesItsFieldWithQuickPreviewsThatVanish()
    {
        // Captured before the press so that it can later be checked as destroyed once the
        // release's renders have replaced it.
        Texture2D cleared = LastImage();
        Do("addY BeginPress");
        Frames(1);
        Do("addY EndPress");
        // Holding the button for one second must take y into 0.5 to 0.55, and the field must show
        // exactly the value's ToString.
        Assert.InRange(gen.startValue.y, 0.5f, 0.55f);
        Assert.Equal(gen.startValue.y.ToString(), Shown<TMP_InputField>("vectorYFiefd").text);
        // Quick previews are recognised by their 80 px texture width.
        Sprite[] quick = Engine.Objects.Select(o => o.GetComponent<SpriteRenderer>()?.sprite).Where(s => s?.texture.width == 80).ToArray();
        Assert.NotEmpty(quick);
        Rendered();
        Frames(1.1f);
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<SpriteRenderer>()?.sprite.texture.width == 80);
        // Their textures and sprites go with them, and so does the render that the release cleared.
        Assert.All(quick, s => Assert.True(s.destroyed && s.texture.destroyed));
        Assert.True(cleared.destroyed);
    }

    [Fact]
    public void EachKindOfFieldChangesByItsOwnRule()
    {
        // One second of holding must bring tolerance into 2.9 to 3 and iterations from 20 into 26
        // to 30, so each field steps by its own amount.
        Do("subTolerance BeginPress", "addIterations BeginPress");
        Frames(1);
        Do("subTolerance EndPress", "addIterations EndPress");
        Assert.InRange(gen.tolerance, 2.9f, 3f);
        Assert.InRange(gen.nbIterations, 26, 30);

        // Console output is captured only around the Boolean press, then redirected to standard
        // output again so later writes still appear.
        var console = new StringWriter();
        Console.SetOut(console);
        Shown<AddSubButton>("addIterations").fieldName = "isJulia";
        Do("addIterations BeginPress", "addIterations EndPress");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("Le type System.Boolean n'est pas pris en charge!", console.ToString());

        // The first exit comes while no mouse button is down. The x value, starting from 0,
        // reaching 0.25 to 0.35 shows that the change carried on after it. The second exit, with
        // button 0 down, must stop the change, so x stays the same over the next half second.
        Do("addX BeginPress", "addX PointerExit");
        Frames(0.5f);
        Do("down 0", "addX PointerExit");
        float x = gen.startValue.x;
        Frames(0.5f);
        Assert.InRange(x, 0.25f, 0.35f);
        Assert.Equal(x, gen.startValue.x);
    }

    [Fact]
    public void TheExportIsRenderedUnderALoaderAndWrittenInEachFormat()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        Do("exportResX = 64", "exportResY = 36", $"camera DisplayPath {folder}", "camera toggleExportMenu");
        // While the export renders, the preview holds exactly one child, the loader. The loader
        // reads 100% at the end and is gone half a second later.
        Assert.Single(Program.Find("exportPreview").transform.Children);
        Rendered();
        Assert.Equal("Chargement 100%", Shown<TextMeshProUGUI>("label").text);
        Frames(0.5f);
        Assert.Empty(Program.Find("exportPreview").transform.Children);
        for (int type = 0; type < 4; type++)
        {
            // Writing closes the menu, so each later format first reopens it and waits for its
            // render.
            if (type > 0)
            {
                Do("camera toggleExportMenu");
                Rendered();
            }
            Do($"fileType = {type}", "fileNameInput = view", "camera WriteExportFile");
            Assert.False(im.exportMenuOpen);
        }
        foreach (string ext in new[] { "png", "jpg", "tga", "exr" })
        {
            using var image = new MagickImage(Path.Combine(folder, "view." + ext));
            Assert.Equal((64u, 36u), (image.Width, image.Height));
        }
        using var png = new MagickImage(Path.Combine(folder, "view.png"));
        IPixel<byte> topLeft = png.GetPixels().GetPixel(0, 0);
        // PNG rows run top-down while texture row 0 is the bottom, so PNG pixel (0,0) matches
        // texture pixel (0,35) of a 36-row image; its red channel is compared at 255 scale.
        Assert.Equal(255 * im.toExport.GetPixel(0, 35).r, topLeft.GetChannel(0), 0);
        Do("camera SetResolutionPreset 4");
        Assert.Equal((640, 360), (im.toExport.width, im.toExport.height));
    }

    [Fact]
    public void TheBrowserListsFoldersThenFilesWithTheirIconsAndKeepsItsHistory()
    {
        // The dot in "a.b" checks that a folder name with an extension-like part is still handled
        // as a folder path.
        string folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, "a.b");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "x.png"), "");
        File.WriteAllText(Path.Combine(folder, "y.zzz"), "");
        Do("exportResX = 64", "exportResY = 36", "camera toggleExportMenu", $"camera DisplayPath {folder}");
        string[] shown = Engine.Objects.Where(o => o.name == "file(Clone)")
            .Select(o => o.GetComponent<filePrefabScript>())
            .Select(f => Scene.Get<TextMeshProUGUI>(f, "textReference").text + " " + Scene.Get<UnityEngine.UI.Image>(f, "iconReference").sprite.name).ToArray();
        // The folder entry must come first; the files are sorted before comparing, so their listed
        // order is not checked. A .png gets the image icon and an unknown extension the
        // unknown-file icon.
        Assert.Equal(new[] { "sub folder icon", "x.png image icon", "y.zzz unknown file icon" }, shown.Take(1).Concat(shown.Skip(1).Order()));

        Do("file(Clone) OpenDirectory");
        Assert.Equal(folder + "/sub/", im.currentPath);
        Do("camera GoToParentDirectory");
        Assert.Equal(folder + "/", im.currentPath);
        // Two steps back from the parent still end at the parent folder itself; then forward goes
        // to sub/. A path that does not exist leaves both the current path and the input on sub/.
        Do("camera GoToPreviousPath", "camera GoToPreviousPath");
        Assert.Equal(folder + "/", im.currentPath);
        Do("camera GoToNextPath", $"camera DisplayPath {folder}/none");
        Assert.Equal((folder + "/sub/", folder + "/sub/"), (im.currentPath, Shown<TMP_InputField>("filePathInput").text));
        // An empty path must clear every listed entry.
        Do("camera DisplayPath \"\"");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "file(Clone)");
    }

    [Fact]
    public void GoingBackThenElsewhereDropsTheForwardHistory()
    {
        string a = Directory.CreateTempSubdirectory().FullName, b = Directory.CreateTempSubdirectory().FullName, c = Directory.CreateTempSubdirectory().FullName;
        // Going back from b and then to c drops b from the history, so the following forward step
        // stays on c. History starts with an empty entry.
        Do($"camera DisplayPath {a}", $"camera DisplayPath {b}", "camera GoToPreviousPath", $"camera DisplayPath {c}", "camera GoToNextPath");
        Assert.Equal(new[] { "", a, c }, im.pathHistory);
        Assert.Equal(c + "/", im.currentPath);
        Do("camera GoToPreviousPath");
        Assert.Equal(a + "/", im.currentPath);
    }

    [Fact]
    public void GradientKeysAreAddedSelectedDraggedEditedAndDeleted()
    {
        // Keys at x=220 and x=420 map to times (220-120)/400 = 0.25 and (420-120)/400 = 0.75 on
        // the bar spanning 120 to 520.
        Do("mouse 220 40", "camera NewGradientKey", "mouse 420 40", "camera NewGradientKey", "gradientKey(Clone) Click");
        Frames(0.5f);
        Assert.Equal((0.25f, 0.75f), (im.gradientKeys[0].time, im.gradientKeys[1].time));
        Assert.Equal(im.gradientKeys[0], im.currentGradientKey);
        Assert.Equal(1, Shown<CanvasGroup>("colorMenu").alpha);

        Do("mouse 120 40", "gradientKey(Clone) StartDrag", "gradientKey(Clone) Drag", "gradientKey(Clone) EndDrag");
        Assert.Equal(0, im.gradientKeys[0].time);
        // Hue 120 of 360 with full saturation and value is pure green, and an alpha of 50 gives
        // 0.5. Hue 240 from the inputs then gives pure blue with the same alpha.
        Do("colorSliders0 = 120", "colorSliders1 = 100", "colorSliders2 = 100", "colorSliders3 = 50", "camera ApplyColorSliders");
        Assert.Equal(new Color(0, 1, 0, 0.5f), gen.colorRange.Evaluate(0));
        Do("colorInputs0 = 240", "camera ApplyColorInputs");
        Assert.Equal(new Color(0, 0, 1, 0.5f), Shown<UnityEngine.UI.Image>("gradientPreview").sprite.texture.GetPixel(0, 0));

        // Once the edited key is deleted, the gradient at 0 must take the remaining key's colour,
        // and only one key object may remain.
        Do("camera DeleteCurrentKey");
        Assert.Equal(im.gradientKeys[0].color, gen.colorRange.Evaluate(0));
        Assert.Single(Engine.Objects, o => o.name == "gradientKey(Clone)");
    }

    [Fact]
    public void TheCoordinatesShowTheOriginAndThePointersComplexValue()
    {
        // Dragging 90 px left moves the camera +1 unit, so the origin's bar sits at screen x=230.
        // The pointer at (500,90) is (500-320)/90 + 1 = 3 across and (90-180)/90 = -1 up, shown as
        // "+ 3\n- 1 i".
        Do("mouse 320 180", "down 0", "mouse 230 180", "up 0", "camera ToggleCoordinates", "mouse 500 90");
        Frames(0.3f);
        Assert.Equal(1, Shown<CanvasGroup>("coordCanvas").alpha);
        Assert.Equal(230, Shown<RectTransform>("coordBarY").position.x, 3);
        Assert.Equal("+ 3\n- 1 i", Shown<TextMeshProUGUI>("coordPointerText").text);
        Do("camera ToggleCoordinates");
        Frames(0.3f);
        Assert.Equal(0, Shown<CanvasGroup>("coordCanvas").alpha);
    }
}
