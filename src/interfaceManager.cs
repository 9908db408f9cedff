/*
 * Drives the UI around the generator on the same GameObject. It copies generator settings into
 * text fields and back, runs export renders and writes them to disk, and browses folders with back
 * and forward history. It also edits the colour gradient from a list of GradientKey objects and
 * overlays axes and pointer coordinates. IMInstance is set in Awake so the generator can read
 * exportMenuOpen and toExport. Most editing paths end with the generator's deleteAllTextures and
 * instantiateImageOnCamera, where the fast flag chooses a quarter-size preview that leaves
 * existing images in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class interfaceManager : MonoBehaviour
{
    private generator generator;
    private Camera mainCam;
    public static interfaceManager IMInstance;

    //strings text se q pd pr le champ de valeur immaginaire
    const string mandelbrotText = "Valeur du 1<sup>er</sup> élément de la suite (Z<sub>0</sub>):";
    const string juliaText = "Valeur de la constante C:";
    const string qualityLabelStart = "Résolution : <color=#aaaaaa>";

    /// <summary>
    /// These match the generator's field names and are handed to the AddSubButton controls for the
    /// vector currently being edited.
    /// </summary>
    const string mandelbrotVectorField = "startValue";
    const string juliaVectorField = "constant";

    //references ahahahaa hazahzha bon courrage bonne chance
    [SerializeField] private TMP_InputField vectorXFiefd;
    [SerializeField] private TMP_InputField vectorYFiefd;
    [SerializeField] private TMP_InputField nbIterFiefd;
    [SerializeField] private TMP_InputField toleranceFiefd;
    [SerializeField] private TMP_InputField tolerancePowerFiefd;
    [SerializeField] private Slider qualitySlider;
    [SerializeField] private TextMeshProUGUI qualityLabel;
    [SerializeField] private TextMeshProUGUI vectorLabel;
    [SerializeField] private RectTransform typeSelector;
    [SerializeField] private TMP_InputField exportResX;
    [SerializeField] private TMP_InputField exportResY;
    [SerializeField] private TMP_Dropdown exportResPreset;
    [SerializeField] private Image exportPreview;
    [SerializeField] private GameObject exportMenu;
    [SerializeField] private float exportTweenDuration;
    [SerializeField] private GameObject fileDisplayPrefab;
    [SerializeField] private Transform fileDisplayParent;
    [SerializeField] private TMP_InputField filePathInput;
    [SerializeField] private TMP_InputField fileNameInput;
    [SerializeField] private TMP_Dropdown fileType;
    [SerializeField] private GameObject loaderPrefab;
    [SerializeField] private GameObject gradientKeyPrefab;
    public Transform gradientKeyParent;
    [SerializeField] private Image gradientPreview;
    [SerializeField] private GameObject colorMenu;
    [SerializeField] private List<Slider> colorSliders;
    [SerializeField] private List<TMP_InputField> colorInputs;
    [SerializeField] private List<Image> applyColor;
    [SerializeField] private List<Image> applySaturation;
    [SerializeField] private List<Image> applyBrightess;
    [SerializeField] private CanvasGroup coordCanvas;
    [SerializeField] private RectTransform coordBarX;
    [SerializeField] private RectTransform coordBarY;
    [SerializeField] private RectTransform coordPointer;
    [SerializeField] private TextMeshProUGUI coordPointerText;

    [SerializeField] private AddSubButton[] changeFieldButtons;

    [SerializeField] private float typeSelectAnimationSpeed;
    //variables
    [HideInInspector] public bool exportMenuOpen;
    /// <summary>
    /// The texture that the export preview shows and WriteExportFile encodes; deleteAllTextures
    /// does not destroy it.
    /// </summary>
    [HideInInspector] public Texture2D toExport;
    public LeanTweenType defaultTween;
    /// <summary>
    /// Starts with the empty path, which stands for the drive list, and historyIndex 0 points at
    /// it.
    /// </summary>
    public List<string> pathHistory = new List<string>() { "" };
    public int historyIndex = 0;
    public string currentPath = "";
    /// <summary>
    /// Browser entries created by DisplayPath, destroyed on each new listing.
    /// </summary>
    private readonly List<GameObject> instantiatedFiles = new List<GameObject>();
    public List<GradientKey> gradientKeys = new List<GradientKey>();
    public GradientKey currentGradientKey;
    [HideInInspector] public bool showCoordinates = false;

    void Awake()
    {
        IMInstance = this;
    }
    void Start()
    {
        generator = this.gameObject.GetComponent<generator>();
        mainCam = Camera.main;
        foreach (AddSubButton b in changeFieldButtons)
        {
            // The buttons start on the Mandelbrot field whatever isJulia holds; SwichType
            // retargets them.
            b.fieldName = mandelbrotVectorField;
        }
        exportMenu.SetActive(false);
        // Subtracting -300 moves the hidden menu 300 units to the right of its placed position.
        exportMenu.transform.position = exportMenu.transform.position - new Vector3(-300, 0, 0);
        ToggleColorEditor(false);

        // ShowValues needs the generator reference taken above, so it must come after it.
        ShowValues();
        DisplayPath("");

        // The first full render happens here, using the gradient built from the initial keys.
        UpdateGradient(false);
        ToggleCoordinates(false);
    }

    void Update()
    {
        if (showCoordinates)
        {
            UpdateCoordinates();
        }
    }
    #region Parameters
    public void ShowValues()//met les valeur dans les champs text
    {
        vectorLabel.text = generator.isJulia ? juliaText : mandelbrotText;

        if (generator.isJulia)
        {
            vectorXFiefd.text = generator.constant.x.ToString();
            vectorYFiefd.text = generator.constant.y.ToString();
        }
        else
        {
            vectorXFiefd.text = generator.startValue.x.ToString();
            vectorYFiefd.text = generator.startValue.y.ToString();
        }

        // Large tolerances are split into a mantissa and a power of ten, where the power is the
        // smallest p with tolerance <= 10^p. For example, 500 stops at f = 1000 with power 3 and
        // mantissa 0.5, and 100 gives power 2 with mantissa 1; ApplyValues multiplies them back.
        if (generator.tolerance > 99)
        {
            int power = 1;
            // The bound stays one step below float's maximum so that f never overflows to
            // infinity.
            for (float f = 10; f <= 3.4028235e+37f; f *= 10)
            {
                if (generator.tolerance <= f)
                    break;
                power++;
            }
            tolerancePowerFiefd.text = power.ToString();
            toleranceFiefd.text = (generator.tolerance * Mathf.Pow(10, -power)).ToString();
        }
        else
        {
            tolerancePowerFiefd.text = 0.ToString();
            toleranceFiefd.text = generator.tolerance.ToString();
        }
        nbIterFiefd.text = generator.nbIterations.ToString();
        qualityLabel.text = $"{qualityLabelStart} {Mathf.Round(Screen.width * generator.qualityMultiplicator)} x {Mathf.Round(Screen.height * generator.qualityMultiplicator)}px";
        qualitySlider.value = generator.qualityMultiplicator;
    }

    public void ApplyValues(bool fast)//applique les changement :s
    {
        // float.Parse and int.Parse throw on text that is not a number, and the fields assigned
        // before the failing parse keep their new values.
        if (generator.isJulia)
        {
            generator.constant = new Vector2(float.Parse(vectorXFiefd.text), float.Parse(vectorYFiefd.text));
        }
        else
        {
            generator.startValue = new Vector2(float.Parse(vectorXFiefd.text), float.Parse(vectorYFiefd.text));
        }

        generator.tolerance = float.Parse(toleranceFiefd.text) * Mathf.Pow(10, int.Parse(tolerancePowerFiefd.text));
        generator.nbIterations = int.Parse(nbIterFiefd.text);
        generator.qualityMultiplicator = qualitySlider.value;

        qualityLabel.text = $"{qualityLabelStart} {Mathf.RoundToInt(Screen.width * generator.qualityMultiplicator)} x {Mathf.RoundToInt(Screen.height * generator.qualityMultiplicator)}px";
        // A fast apply adds a quick preview over the kept images and then rewrites the fields,
        // which normalizes the tolerance: 5000 with power 0 shows again as 0.5 with power 4. A
        // full apply clears the stack and renders at full size.
        if (fast)
        {
            generator.instantiateImageOnCamera(true);
            ShowValues();
        }
        else
        {
            generator.deleteAllTextures();
            generator.instantiateImageOnCamera();
        }
    }

    public void SwichType()
    {
        generator.isJulia = !generator.isJulia;
        foreach (AddSubButton b in changeFieldButtons)
        {
            b.fieldName = generator.isJulia ? juliaVectorField : mandelbrotVectorField;
        }
        ShowValues();
        // All the old images are of the other type, so they are cleared before the new render.
        generator.deleteAllTextures();
        StartCoroutine(typeSelectAnimation(generator.isJulia));
        generator.instantiateImageOnCamera();
    }

    /// <summary>
    /// Slides the selector between the left half (anchors 0 to 0.5) and the right half (0.5 to 1)
    /// of its parent with SmoothStep easing. t grows by deltaTime times typeSelectAnimationSpeed
    /// after each frame, so a speed of 2 takes about half a second.
    /// </summary>
    IEnumerator typeSelectAnimation(bool isJulia)
    {
        float t = 0;
        while (t < 1)
        {

            if (isJulia)
            {
                typeSelector.anchorMin = new Vector2(Mathf.SmoothStep(0, 0.5f, t), 0);
                typeSelector.anchorMax = new Vector2(Mathf.SmoothStep(0.5f, 1, t), 1);
            }
            else
            {
                typeSelector.anchorMin = new Vector2(Mathf.SmoothStep(0.5f, 0, t), 0);
                typeSelector.anchorMax = new Vector2(Mathf.SmoothStep(1, 0.5f, t), 1);
            }
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime * typeSelectAnimationSpeed;
        }
        // The loop ends with anchors computed from a t below 1, so they are snapped to the exact
        // end positions.
        if (isJulia)
        {
            typeSelector.anchorMin = new Vector2(0.5f, 0);
            typeSelector.anchorMax = new Vector2(1, 1);
        }
        else
        {
            typeSelector.anchorMin = new Vector2(0, 0);
            typeSelector.anchorMax = new Vector2(0.5f, 1);
        }
    }
    #endregion
    #region exportMenu

    public void toggleExportMenu()//tor back and forth le menu export
    {
        exportMenuOpen = !exportMenuOpen;
        CanvasGroup cg = exportMenu.GetComponent<CanvasGroup>();
        // Any running render is cancelled on both opening and closing; opening then starts its own
        // export render.
        if (generator.currentTask != null && !generator.currentTask.IsCompleted)
            generator.cancelSource.Cancel();
        if (exportMenuOpen)
        {
            exportMenu.SetActive(true);
            cg.alpha = 0;
            LeanTween.alphaCanvas(cg, 1, exportTweenDuration);
            // Slides in to (Screen.width - 300) / 2 and out to 0; the menu is deactivated only
            // once the closing tween ends.
            LeanTween.moveX(exportMenu, (Screen.width - 300) / 2, exportTweenDuration).setEase(defaultTween);
            generateExport();
        }
        else
        {
            LeanTween.alphaCanvas(cg, 0, exportTweenDuration);
            LeanTween.moveX(exportMenu, 0, exportTweenDuration).setEase(defaultTween).setOnComplete(() =>
            {
                exportMenu.SetActive(false);
            });
        }
    }

    public void generateExport()//genere la texture pour l'export
    {
        Instantiate(loaderPrefab, exportPreview.transform);

        // int.Parse throws on empty or non-numeric resolution fields before any render starts.
        Vector2Int exportRes = new Vector2Int(int.Parse(exportResX.text), int.Parse(exportResY.text));
        // Same vertical extent as the camera but with the export aspect: 1000x1000 with
        // orthographicSize 5 gives a 10 by 10 square around the camera.
        Vector2 size = new Vector2((float)exportRes.x / exportRes.y * 2 * mainCam.orthographicSize, mainCam.orthographicSize * 2);
        Vector2 pos = mainCam.gameObject.transform.position;
        Rect rect = new Rect(pos - size / 2, size);

        if (generator.currentTask != null && !generator.currentTask.IsCompleted)
            generator.cancelSource.Cancel();
        generator.cancelSource = new CancellationTokenSource();

        // currentTex is assigned inside instantiateImageAsync before its first await, so the next
        // line already gets the new, still empty texture, which fills once the render applies its
        // pixels. This is a full render, so it is also placed in the scene and pushed on the
        // generator's stack.
        generator.currentTask = generator.instantiateImageAsync(rect, false, exportRes, generator.cancelSource.Token);
        toExport = generator.currentTex;
        exportPreview.sprite = Sprite.Create(toExport, new Rect(Vector2.zero, exportRes), Vector2.zero);
    }

    public void SetExportResolution(bool isX)
    {
        // Index 5 matches no case in SetResolutionPreset, so that choice keeps the typed values.
        exportResPreset.value = 5;
        generateExport();
    }

    public void SetResolutionPreset(int i)
    {
        switch (i)
        {
            case 0:
                exportResX.text = "1920";
                exportResY.text = "1080";
                break;
            case 1:
                exportResX.text = "1280";
                exportResY.text = "720";
                break;
            case 2:
                exportResX.text = "3840";
                exportResY.text = "2160";
                break;
            case 3:
                exportResX.text = exportResY.text = "1000";
                break;
            case 4:
                exportResX.text = Screen.width.ToString();
                exportResY.text = Screen.height.ToString();
                break;
        }
        generateExport();
    }

    public void DisplayPath(string path)
    {
        DisplayPath(path, true);
    }

    /// <summary>
    /// An empty path lists the drives; any other path must exist, otherwise the input field is
    /// reset to the current path and nothing changes.
    /// </summary>
    public void DisplayPath(string path, bool addToHistory)//affiche le path du datatous, ses enfants et les fichier
    {
        if (!Directory.Exists(path) && path != "")
        {
            filePathInput.text = currentPath;
            return;
        }
        filePathInput.text = path;
        if (addToHistory)
            if (path != currentPath)
            {
                // Forward history past historyIndex is dropped before appending: with history
                // (root, C:\, C:\a) at index 1, opening D:\ leaves (root, C:\, D:\) at index 2.
                pathHistory.RemoveRange(historyIndex + 1, pathHistory.Count - historyIndex - 1);
                pathHistory.Add(path);
                historyIndex++;
            }
        foreach (GameObject g in instantiatedFiles)
        {
            Destroy(g);
        }
        instantiatedFiles.Clear();
        currentPath = path;
        if (path != "")
        {
            // A trailing separator is added so the Substring calls below strip the folder prefix
            // and leave only the entry names.
            if (currentPath[currentPath.Length - 1] != Path.DirectorySeparatorChar)
                currentPath = currentPath + Path.DirectorySeparatorChar;
            string[] tempFiles = Directory.GetFiles(currentPath);
            string[] directories = Directory.GetDirectories(currentPath);

            foreach (string d in directories)
            {
                filePrefabScript fps = Instantiate(fileDisplayPrefab, fileDisplayParent).GetComponent<filePrefabScript>();
                fps.fileName = d.Substring(currentPath.Length);
                fps.isDirectory = true;
                instantiatedFiles.Add(fps.gameObject);
            }

            foreach (string t in tempFiles)
            {
                filePrefabScript fps = Instantiate(fileDisplayPrefab, fileDisplayParent).GetComponent<filePrefabScript>();
                // The extension is the text between the first and second dot, so a.tar.gz yields
                // tar and a name without a dot yields an empty string.
                fps.extention = Path.GetFileName(t).Contains(".") ? Path.GetFileName(t).Split('.')[1] : "";
                fps.fileName = t.Substring(currentPath.Length);
                instantiatedFiles.Add(fps.gameObject);
            }
        }
        else//conditions speciales si on veut tout le pc, gere le cas o le Path demande est root
        {
            // Each letter is tried as a drive root of the form X:\, and only the roots that exist
            // are listed.
            foreach (char c in "AZERTYUIOPQSDFGHJKLMWXCVBN")
            {
                if (Directory.Exists(c + @":\"))//si le disque existe
                {
                    filePrefabScript fps = Instantiate(fileDisplayPrefab, fileDisplayParent).GetComponent<filePrefabScript>();
                    fps.isDisk = true;
                    fps.fileName = c.ToString();
                    instantiatedFiles.Add(fps.gameObject);
                }
            }
        }
    }

    public void GoToParentDirectory()
    {
        // Empty pieces are dropped, so C:\a\b\ splits into C:, a, b and becomes C:\a. A path with
        // one piece, such as a drive root, is left unchanged. A leading separator is put back for
        // paths that start with one.
        List<string> pathSplit = currentPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).ToList();
        if (pathSplit.Count > 1)
        {
            pathSplit.RemoveAt(pathSplit.Count - 1);
            string newPath = (currentPath[0] == Path.DirectorySeparatorChar ? currentPath.Substring(0, 1) : "") + string.Join(Path.DirectorySeparatorChar, pathSplit);
            DisplayPath(newPath);
        }
    }

    public void GoToPreviousPath()
    {
        if (historyIndex > 0)
        {
            historyIndex--;
            // The path is taken from history and shown without adding to it, so stepping back
            // keeps the forward entries.
            currentPath = pathHistory[historyIndex];
            DisplayPath(currentPath, false);
        }
    }
    public void GoToNextPath()
    {
        if (historyIndex < pathHistory.Count - 1)
        {
            historyIndex++;
            currentPath = pathHistory[historyIndex];
            DisplayPath(currentPath, false);
        }
    }

    public void WriteExportFile()//convers en tableau d'octets la texture a exporter puis l'ecrit dans un fichier
    {
        // For indexes 0 to 3, both switches pick the same format in the order PNG, JPG, TGA, EXR.
        string fileExtention = fileType.value switch
        {
            0 => "png",
            1 => "jpg",
            2 => "tga",
            3 => "exr",
            _ => "jpg",
        };

        byte[] encoded = fileType.value switch
        {
            0 => toExport.EncodeToPNG(),
            1 => toExport.EncodeToJPG(),
            2 => toExport.EncodeToTGA(),
            3 => toExport.EncodeToEXR(),
            _ => toExport.EncodeToPNG()
        };

        // The exception is rethrown, so after a failed write toggleExportMenu is skipped and the
        // menu stays open.
        try
        {
            File.WriteAllBytes($"{currentPath}{Path.DirectorySeparatorChar}{fileNameInput.text}.{fileExtention}", encoded);
        }
        catch (Exception)
        {
            throw;
        }

        toggleExportMenu();
    }
    #endregion



    /// <summary>
    /// Rebuilds colorRange from gradientKeys, with one colour key and one alpha key per GradientKey
    /// at the same time. It then draws a 100 by 1 preview sampled at 0, 0.01 up to 0.99 and
    /// re-renders; fast keeps existing images, otherwise the stack is cleared first.
    /// </summary>
    public void UpdateGradient(bool fast)
    {
        GradientAlphaKey[] alphas = new GradientAlphaKey[gradientKeys.Count];
        GradientColorKey[] colors = new GradientColorKey[gradientKeys.Count];
        for (int i = 0; i < gradientKeys.Count; i++)
        {
            GradientKey gk = gradientKeys[i];
            alphas[i] = new GradientAlphaKey(gk.alpha, gk.time);
            colors[i] = new GradientColorKey(gk.color, gk.time);
        }

        generator.colorRange.SetKeys(colors, alphas);
        Texture2D prev = new Texture2D(100, 1);
        for (int i = 0; i < 100; i++)
        {
            prev.SetPixel(i, 0, generator.colorRange.Evaluate((float)i / 100));
        }
        prev.Apply();
        if (gradientPreview.sprite != null)//the old preview is replaced
        {
            Destroy(gradientPreview.sprite.texture);
            Destroy(gradientPreview.sprite);
        }
        gradientPreview.sprite = Sprite.Create(prev, new Rect(0, 0, 100, 1), Vector2.one / 2);
        if (!fast)
            generator.deleteAllTextures();
        generator.instantiateImageOnCamera(fast);
    }

    public void NewGradientKey()
    {
        Instantiate(gradientKeyPrefab, gradientKeyParent);
    }

    /// <summary>
    /// Turning blocksRaycasts off makes the closed menu ignore clicks while it fades. Opening fills
    /// the controls from currentGradientKey, so a key must be selected before opening.
    /// </summary>
    public void ToggleColorEditor(bool isOpen)//ouvre ou ferme le menu d'edit de key
    {
        CanvasGroup cg = colorMenu.GetComponent<CanvasGroup>();
        if (isOpen)
        {
            cg.blocksRaycasts = true;
            LeanTween.alphaCanvas(cg, 1, exportTweenDuration);
            LeanTween.moveLocalY(colorMenu, 40, exportTweenDuration).setEase(defaultTween);
            IMInstance.UpdateColorInterface();
        }
        else
        {
            cg.blocksRaycasts = false;
            LeanTween.alphaCanvas(cg, 0, exportTweenDuration);
            LeanTween.moveLocalY(colorMenu, 50, exportTweenDuration).setEase(defaultTween);
        }
    }

    public void ApplyColorSliders()
    {
        if (currentGradientKey != null)
        {
            // Slider ranges are degrees and percent: hue 180, saturation 50 and value 100 become
            // 0.5, 0.5 and 1 for HSVToRGB.
            currentGradientKey.color = Color.HSVToRGB(colorSliders[0].value / 360, colorSliders[1].value / 100, colorSliders[2].value / 100);
            currentGradientKey.alpha = colorSliders[3].value / 100;
            UpdateColorInterface();
            // Slider changes render a fast preview, while typed values in ApplyColorInputs trigger
            // a full render.
            UpdateGradient(true);
        }
    }

    public void ApplyColorInputs()
    {
        if (currentGradientKey != null)
        {
            currentGradientKey.color = Color.HSVToRGB(float.Parse(colorInputs[0].text) / 360, float.Parse(colorInputs[1].text) / 100, float.Parse(colorInputs[2].text) / 100);
            currentGradientKey.alpha = float.Parse(colorInputs[3].text) / 100;
            UpdateColorInterface();
            UpdateGradient(false);
        }
    }

    /// <summary>
    /// Performs the inverse conversion of the two apply methods, so sliders and text fields show
    /// the same HSV and alpha for currentGradientKey, which must not be null.
    /// </summary>
    public void UpdateColorInterface()
    {
        Color.RGBToHSV(currentGradientKey.color, out float hue, out float sat, out float val);
        colorInputs[0].text = (hue * 360).ToString();
        colorInputs[1].text = (sat * 100).ToString();
        colorInputs[2].text = (val * 100).ToString();
        colorInputs[3].text = (currentGradientKey.alpha * 100).ToString();
        colorSliders[0].value = hue * 360;
        colorSliders[1].value = sat * 100;
        colorSliders[2].value = val * 100;
        colorSliders[3].value = currentGradientKey.alpha * 100;
    }

    public void DeleteCurrentKey()
    {
        // The key leaves the list before UpdateGradient rebuilds colorRange, so its colour is gone
        // from the next render.
        gradientKeys.Remove(currentGradientKey);
        Destroy(currentGradientKey.gameObject);
        currentGradientKey = null;
        ToggleColorEditor(false);
        UpdateGradient(false);
    }


    /// <summary>
    /// The axis bars pass through the world origin projected to the screen and span the whole
    /// screen. The pointer follows the mouse and shows its world position as a complex number, with
    /// sign and magnitude written separately.
    /// </summary>
    public void UpdateCoordinates()
    {
        coordBarX.sizeDelta = new Vector2(Screen.width, 1);
        coordBarY.sizeDelta = new Vector2(1, Screen.height);
        Vector2 orig = mainCam.WorldToScreenPoint(Vector2.zero);
        coordBarY.position = new Vector2(orig.x, Screen.height / 2);
        coordBarX.position = new Vector2(Screen.width / 2, orig.y);

        coordPointer.position = Input.mousePosition;
        Vector2 mousePos = mainCam.ScreenToWorldPoint(Input.mousePosition);
        // A coordinate of exactly 0 is shown with a minus sign, because only values above 0 get a
        // plus.
        string xSign = mousePos.x > 0 ? "+" : "-";
        string ySign = mousePos.y > 0 ? "+" : "-";
        mousePos.x = Math.Abs(mousePos.x);
        mousePos.y = Math.Abs(mousePos.y);
        coordPointerText.text = $"{xSign} {mousePos.x}\n{ySign} {mousePos.y} i";

    }

    /// <summary>
    /// Flips the overlay state; Update polls showCoordinates each frame, while the canvas only
    /// fades its alpha.
    /// </summary>
    public void ToggleCoordinates()
    {
        ToggleCoordinates(!showCoordinates);
    }
    public void ToggleCoordinates(bool open)
    {
        showCoordinates = open;
        if (open)
        {
            LeanTween.alphaCanvas(coordCanvas, 1, 0.2f);
        }
        else
        {
            LeanTween.alphaCanvas(coordCanvas, 0, 0.2f);
        }
    }
}
