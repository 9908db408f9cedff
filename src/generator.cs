/*
 * Renders a Mandelbrot or Julia escape-time image for the area the camera shows and places it in
 * the scene as a sprite. Update decides when to re-render from the movement of its own object, the
 * camera zoom and two timers. instantiateImageOnCamera cancels any running render before it starts
 * a new one. instantiateImageAsync writes textureSize and borders first, and GenerateFractal and
 * the per-pixel methods then read them, so those fields must be set before the pixel pass starts.
 * Full renders run on a pool thread and stay on a stack until deleteAllTextures; fast renders run
 * on the calling thread and are destroyed one second after they are placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Threading.Tasks;

public class generator : MonoBehaviour
{
    public static generator generatorInstance;
    /// <summary>
    /// Scales the screen resolution to get the texture size; 0.5 on a 1920x1080 screen gives
    /// 960x540.
    /// </summary>
    public float qualityMultiplicator;
    /// <summary>
    /// Set by instantiateImageAsync for each render and read by GenerateFractal and the pixel
    /// methods, including on the pool thread.
    /// </summary>
    [HideInInspector] public Vector2Int textureSize;
    [HideInInspector] private Rect borders;

    //Fractal settings
    [Tooltip("Calculer avec julia ou avec mandelbrot?")] public bool isJulia;
    [Tooltip("Valeur de Z0")] public Vector2 startValue;
    [Tooltip("Valeur de C")] public Vector2 constant;
    [Tooltip("Nb d'iteration max pour convergence")] public int nbIterations;
    [Tooltip("Couleurs de la fractale")] public Gradient colorRange;
    [Tooltip("Distance max a la valeur initiale")] public float tolerance;
    [Tooltip("Texture acuellement affichée")] public Texture2D currentTex;
    private Camera mainCamera;
    /// <summary>
    /// Starts at -1000 in Start and rises by one per image, so each newer image draws above the
    /// older ones.
    /// </summary>
    private int sortIndex;


    /// <summary>
    /// Holds only full-quality images; fast ones are never pushed, so deleteAllTextures does not
    /// see them.
    /// </summary>
    private Stack<GameObject> textures;

    //async stuff
    public Task currentTask;
    public CancellationTokenSource cancelSource;
    /// <summary>
    /// Goes from 0 to 1 as GenerateFractal finishes columns, and is also set to 1 on cancellation.
    /// </summary>
    public float operationProgress;

    //prefab refs
    public GameObject imagePrefab;//contains the image

    //auto refresh utils
    public float refreshDistanceTolerance;
    public float refreshZoomTolerance;
    public float smallRefreshDistanceTolerance;
    public float smallRefreshZoomTolerance;
    public float refreshTimeout;
    public float longTimeout;
    private Vector2 lastAutoRefreshPos;
    private float lastAutoRefreshZoom;
    private float lastAutoRefreshTime;
    private bool alreadyLongTimeout;


    // Start is called before the first frame update
    void Start()
    {
        generatorInstance = this;
        sortIndex = -1000;
        mainCamera = Camera.main;
        textures = new Stack<GameObject>();
        mainCamera.backgroundColor = colorRange.Evaluate(0.05f);
    }


    void Update()
    {
        // Both measures are relative to the current view size: with orthographicSize 5, moving 1
        // unit gives 0.2, and zooming from 5 to 4 gives |4 - 5| / 4 = 0.25.
        float distance = Vector2.Distance(lastAutoRefreshPos, this.gameObject.transform.position) / mainCamera.orthographicSize;
        float zoom = Mathf.Abs(mainCamera.orthographicSize - lastAutoRefreshZoom) / mainCamera.orthographicSize;
        bool allowedByTimout = Time.time - lastAutoRefreshTime > refreshTimeout;
        // A large change refreshes at once; a small one refreshes only after refreshTimeout
        // seconds have passed since the last auto refresh. No render starts while the export menu
        // is open.
        if (distance > refreshDistanceTolerance || zoom > refreshZoomTolerance || (distance > smallRefreshDistanceTolerance && allowedByTimout) || (zoom > smallRefreshZoomTolerance && allowedByTimout))
        {
            if (!interfaceManager.IMInstance.exportMenuOpen)
            {
                instantiateImageOnCamera();
                lastAutoRefreshPos = this.gameObject.transform.position;
                lastAutoRefreshZoom = mainCamera.orthographicSize;
                lastAutoRefreshTime = Time.time;
                alreadyLongTimeout = true;
            }
        }
        // Adds one more render after longTimeout seconds without an auto refresh, then clears the
        // flag so it does not repeat until the next auto refresh.
        if (Time.time - lastAutoRefreshTime > longTimeout && alreadyLongTimeout && !interfaceManager.IMInstance.exportMenuOpen)
        {
            instantiateImageOnCamera();
            alreadyLongTimeout = false;
        }

        if (Input.GetKeyDown(KeyCode.Space))
            instantiateImageOnCamera();
    }





    //Create textures yippee!

    public void instantiateImageOnCamera(bool fast = false)//check si le calcul precedent est fini, si non le cancel et go le nouveau
    {
        // The rect keeps the screen aspect and the camera's vertical extent: 1920x1080 with
        // orthographicSize 5 gives 17.78 by 10 world units centred on the camera.
        Vector2 size = new Vector2((float)Screen.width / Screen.height * 2 * mainCamera.orthographicSize, mainCamera.orthographicSize * 2);
        Vector2 pos = mainCamera.gameObject.transform.position;
        // Only one render is tracked; the running one is cancelled and a fresh token source
        // replaces the old one.
        if (currentTask != null && !currentTask.IsCompleted)
            cancelSource.Cancel();
        cancelSource = new CancellationTokenSource();
        currentTask = instantiateImageAsync(new Rect(pos - size / 2, size), fast, new Vector2Int(), cancelSource.Token);
    }

    public async Task instantiateImageAsync(Rect rect, bool fast, Vector2Int customRes = new Vector2Int(), CancellationToken token = new CancellationToken())
    {
        // A zero customRes means the size comes from the screen; fast renders take a quarter per
        // side, so 1920x1080 at quality 1 gives 480x270.
        if (customRes == new Vector2Int())
        {
            textureSize.x = Mathf.RoundToInt(Screen.width * qualityMultiplicator * (fast ? 0.25f : 1));
            textureSize.y = Mathf.RoundToInt(Screen.height * qualityMultiplicator * (fast ? 0.25f : 1));
        }
        else
        {
            textureSize = customRes;
        }

        borders = rect;
        operationProgress = 0;//not the last render's 1, which would fade a new loader
        // This runs before the first await, so a caller that reads currentTex right after the call
        // gets this texture, still unfilled.
        Texture2D tex = currentTex = new Texture2D(textureSize.x, textureSize.y);
        Color[][] pixels;
        // Fast renders compute on the calling thread and block it until done; full ones run on the
        // pool through Task.Run, and the rest of the method continues once it returns.
        if (fast)
        {
            pixels = GenerateFractal(token);
        }
        else
        {
            pixels = await Task.Run(() => GenerateFractal(token));
        }
        if (token.IsCancellationRequested)
        {
            Destroy(tex);//a cancelled render fills nothing
            return;
        }


        for (int i = 0; i < textureSize.x; i++)//apply texture to image
        {
            for (int j = 0; j < textureSize.y; j++)
            {
                currentTex.SetPixel(i, j, pixels[i][j]);
            }
        }
        currentTex.Apply();
        GameObject imageObj = Instantiate(imagePrefab);
        // Sprite.Create uses 100 pixels per unit here, so this scale makes the sprite exactly as
        // tall as the rect: 1080 px over a rect 10 high gives 0.926, and 10.8 units times 0.926 =
        // 10.
        imageObj.transform.localScale = rect.size.y * 100f / textureSize.y * Vector2.one;
        imageObj.transform.position = rect.center;
        imageObj.GetComponent<SpriteRenderer>().sprite = Sprite.Create(currentTex, new Rect(0, 0, textureSize.x, textureSize.y), Vector2.one / 2);//create sprite from texture
        imageObj.GetComponent<SpriteRenderer>().sortingOrder = sortIndex;
        sortIndex++;
        if (fast)//destroys the fast versions
        {
            Destroy(imageObj, 1);
            Destroy(imageObj.GetComponent<SpriteRenderer>().sprite, 1);
            Destroy(tex, 1);
        }
        else
            textures.Push(imageObj);

    }

    public void deleteAllTextures()
    {
        foreach (var t in textures)//destroy old textures
        {
            Sprite sprite = t.GetComponent<SpriteRenderer>().sprite;
            if (sprite.texture != interfaceManager.IMInstance.toExport)//the export menu may still show and write it
                Destroy(sprite.texture);
            Destroy(sprite);
            Destroy(t);
        }
        textures.Clear();
    }


    /// <summary>
    /// Returns a jagged array indexed [x][y], or null when cancelled; the caller checks the token
    /// before it reads the array.
    /// </summary>
    public Color[][] GenerateFractal(CancellationToken token)
    {
        Color[][] pixels = new Color[textureSize.x][];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color[textureSize.y];
        }

        for (int x = 0; x < textureSize.x; x++)
        {
            for (int y = 0; y < textureSize.y; y++)
            {
                float Z = isJulia ? CalcPixelJulia(x, y) : CalcPixelMandelbrot(x, y);
                // The iteration count maps into the gradient: with nbIterations 100, a pixel
                // escaping at iteration 24 samples 0.24, and a pixel that never escapes samples
                // 0.99.
                pixels[x][y] = colorRange.Evaluate(Z / nbIterations);
            }
            operationProgress = (float)x / textureSize.x;

            // Checked once per column, so cancellation takes effect only after the current column
            // is finished.
            if (token.IsCancellationRequested)
            {
                operationProgress = 1;
                return null;
            }
        }
        operationProgress = 1;

        return pixels;
    }


    private int CalcPixelMandelbrot(float x, float y)//calcule les iterations pour la couleur du pixel, max a nbIterations
    {
        Vector2 P, Z;
        // Dividing by size - 1 maps the first pixel to borders.min and the last to borders.max;
        // with width 100, x = 99 lands exactly on the right edge.
        P.x = x / (textureSize.x - 1) * borders.width + borders.min.x;
        P.y = y / (textureSize.y - 1) * borders.height + borders.min.y;
        Z = startValue;
        for (int i = 0; i < nbIterations; i++)//fonction z=z*z+p
        {
            Vector2 Znext;
            Znext.x = Z.x * Z.x - Z.y * Z.y;
            Znext.y = 2 * Z.x * Z.y;
            Z = Znext + P;

            // Escape is measured as |dx| + |dy| from startValue, and the returned value is the
            // iteration at which the point left.
            if (Math.Abs((Z - startValue).x) + Math.Abs((Z - startValue).y) > tolerance)//si on est hors tolerance ont arrete le calcul
            {
                return i;
            }
        }
        // Points that never leave get the top count, the same value as a point that escapes on the
        // last iteration.
        return nbIterations - 1;
    }

    private int CalcPixelJulia(float x, float y)//calcule les iterations pour la couleur du pixel, max a nbIterations
    {
        Vector2 Z;
        // Unlike the Mandelbrot mapping, this divides by the full size, so the last pixel lands
        // one pixel step short of borders.max.
        Z.x = x / textureSize.x * borders.width + borders.min.x;
        Z.y = y / textureSize.y * borders.height + borders.min.y;
        for (int i = 0; i < nbIterations; i++)//fonction z=z*z+p
        {
            Vector2 Znext;
            Znext.x = Z.x * Z.x - Z.y * Z.y;
            Znext.y = 2 * Z.x * Z.y;
            Z = Znext + constant;
            // Escape here uses the Euclidean distance from startValue, while the pixel supplies Z
            // and the fixed constant is added at each step.
            if ((Z - startValue).magnitude > tolerance)//si on est hors tolerance ont arrete le calcul
            {
                return i;
            }
        }
        return nbIterations - 1;
    }
}
