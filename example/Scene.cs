/*
 * Builds the scene in code: a camera with the generator, interfaceManager and CameraMovement
 * scripts, live UI objects for interfaceManager's serialized fields, the add and subtract buttons,
 * and prefabs for file entries, the loader and gradient keys. Non-public fields are filled by name
 * through reflection with Set. Live objects enter Engine.Objects as they are made; prefabs stay
 * out of it until Instantiate copies them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The scene, in the plainest form the scripts need: what the engine's scene file held.</summary>
public static class Scene
{
    /// <summary>
    /// Fields named here get objects parented under exportMenu, so they follow its active state.
    /// </summary>
    private static readonly string[] insideExportMenu = { "exportPreview", "fileDisplayParent", "filePathInput", "fileNameInput" };
    /// <summary>
    /// List fields named here stay empty; every other List field gets four elements.
    /// </summary>
    private static readonly string[] emptyLists = { "applyColor", "applySaturation", "applyBrightess" };

    public static void Load()
    {
        Engine.Reset();
        Screen.width = 640;
        Screen.height = 360;

        var camera = new GameObject("camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // With size 2 the 360-pixel screen height spans 4 world units, which is 90 pixels per unit
        // in the stub camera.
        camera.AddComponent<Camera>().orthographicSize = 2;
        generator gen = camera.AddComponent<generator>();
        gen.qualityMultiplicator = 0.5f;
        gen.startValue = new Vector2(0, 0);
        gen.constant = new Vector2(-0.8f, 0.156f);
        gen.nbIterations = 100;
        gen.tolerance = 4;
        gen.colorRange = new Gradient();
        gen.imagePrefab = Prefab("image", typeof(SpriteRenderer));
        gen.refreshDistanceTolerance = 0.5f;
        gen.refreshZoomTolerance = 0.3f;
        gen.smallRefreshDistanceTolerance = gen.smallRefreshZoomTolerance = 0.05f;
        gen.refreshTimeout = 0.5f;
        gen.longTimeout = 2;
        interfaceManager im = camera.AddComponent<interfaceManager>();
        CameraMovement movement = camera.AddComponent<CameraMovement>();
        movement.zoomSpeed = 1;
        movement.zoomSmoothSpeed = 0.1f;

        // Made before the loop so that the exportMenu field and the fields in insideExportMenu
        // share this one object.
        GameObject exportMenu = UI("exportMenu", typeof(CanvasGroup));
        // Covers only non-public instance fields marked SerializeField; fields of other types,
        // such as numbers, are left to the Set calls below.
        foreach (FieldInfo f in typeof(interfaceManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
        {
            Transform parent = insideExportMenu.Contains(f.Name) ? exportMenu.transform : null;
            Type type = f.FieldType;
            // GameObject fields ending in Menu get an object with a CanvasGroup; other GameObject
            // fields get nothing here.
            if (type == typeof(GameObject) && f.Name.EndsWith("Menu"))
                Set(im, f.Name, f.Name == "exportMenu" ? exportMenu : UI(f.Name, typeof(CanvasGroup)));
            else if (typeof(Component).IsAssignableFrom(type))
                Set(im, f.Name, UI(f.Name, type == typeof(Transform) ? typeof(RectTransform) : type, parent).Find(type));
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                // Elements are named after the field and their index, so a field F gets F0 to F3.
                for (int i = 0; i < (emptyLists.Contains(f.Name) ? 0 : 4); i++)
                    list.Add(UI(f.Name + i, type.GetGenericArguments()[0]).Find(type.GetGenericArguments()[0]));
                Set(im, f.Name, list);
            }
        }
        Set(im, "exportTweenDuration", 0.3f);
        Set(im, "typeSelectAnimationSpeed", 2f);
        im.defaultTween = LeanTweenType.easeInOutCubic;
        Get<TMP_InputField>(im, "exportResX").text = "1920";
        Get<TMP_InputField>(im, "exportResY").text = "1080";
        Get<TMP_InputField>(im, "fileNameInput").text = "fractale";
        // 400 by 20 pixels with its centre at (320, 40); the position is set directly because the
        // object has no parent.
        var bar = (RectTransform)(im.gradientKeyParent = UI("gradientKeyParent", typeof(RectTransform)).transform);
        bar.sizeDelta = new Vector2(400, 20);
        bar.position = new Vector2(Screen.width / 2, 40);
        // Only the x and y buttons are handed to interfaceManager; the iteration and tolerance
        // buttons below exist only as objects in the scene.
        Set(im, "changeFieldButtons", new[] { Button("addX", "", "x", 0.5f), Button("subX", "", "x", -0.5f), Button("addY", "", "y", 0.5f), Button("subY", "", "y", -0.5f) });
        Button("addIterations", "nbIterations", "", 10);
        Button("subIterations", "nbIterations", "", -10);
        Button("addTolerance", "tolerance", "", 1);
        Button("subTolerance", "tolerance", "", -1);

        GameObject file = Prefab("file", typeof(RectTransform), typeof(filePrefabScript));
        var entry = file.GetComponent<filePrefabScript>();
        entry.filesTypes = new List<fileType> { new fileType { extentions = new List<string> { "png", "jpg", "jpeg", "tga", "exr" }, icon = Art("image icon") } };
        entry.typeNotFound = Art("unknown file icon");
        entry.disk = Art("disk icon");
        entry.directory = Art("folder icon");
        // Points into the prefab's own child; Instantiate remaps such references to the clone's
        // copy of that child.
        Set(entry, "textReference", Child<TextMeshProUGUI>(file, "text"));
        Set(entry, "iconReference", Child<Image>(file, "icon"));
        Set(im, "fileDisplayPrefab", file);

        GameObject loader = Prefab("loader", typeof(RectTransform), typeof(loaderScript), typeof(CanvasGroup));
        var script = loader.GetComponent<loaderScript>();
        Set(script, "fill1", Child<Image>(loader, "fill1").transform);
        Set(script, "fill2", Child<Image>(loader, "fill2").transform);
        Set(script, "canvasGroup", loader.GetComponent<CanvasGroup>());
        Set(script, "label", Child<TextMeshProUGUI>(loader, "label"));
        Set(script, "textBeforePercents", "Chargement");
        Set(script, "tweenSpeed", 0.1f);
        Set(im, "loaderPrefab", loader);

        GameObject key = Prefab("gradientKey", typeof(RectTransform), typeof(Image), typeof(GradientKey));
        Set(key.GetComponent<GradientKey>(), "myImage", key.GetComponent<Image>());
        Set(im, "gradientKeyPrefab", key);
    }

    private static GameObject UI(string name, Type component, Transform parent = null)
    {
        var obj = new GameObject(name);
        // new GameObject already added a Transform; the RectTransform replaces it, leaving one
        // transform.
        Add(obj, typeof(RectTransform), component);
        obj.transform.parent = parent;
        return obj;
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        // As a prefab, its MonoBehaviours are not added to the engine, so Awake and Update do not
        // run on it until it is instantiated.
        var obj = new GameObject(name, true);
        Add(obj, components);
        return obj;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        var obj = new GameObject(name, true);
        obj.AddComponent<RectTransform>();
        obj.transform.parent = parent.transform;
        return obj.AddComponent<T>();
    }

    private static void Add(GameObject obj, params Type[] components)
    {
        // AddComponent is generic, so it is built for each runtime Type. Distinct stops a type
        // listed twice from being added twice, and a type that breaks the new() constraint makes
        // MakeGenericMethod throw.
        foreach (Type t in components.Distinct())
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(obj, null);
    }

    private static AddSubButton Button(string name, string fieldName, string fieldInFieldName, float speed)
    {
        AddSubButton b = UI(name, typeof(AddSubButton)).GetComponent<AddSubButton>();
        b.fieldName = fieldName;
        b.fieldInFieldName = fieldInFieldName;
        b.speed = speed;
        return b;
    }

    /// <summary>Blank placeholder art.</summary>
    private static Sprite Art(string name)
    {
        // A blank 1 by 1 texture; the name is set after Create, which names a sprite by its size.
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.one / 2);
        s.name = name;
        return s;
    }

    /// <summary>
    /// Returns the first component that is an instance of type, subclasses included; if there is
    /// none, First throws InvalidOperationException.
    /// </summary>
    private static Component Find(this GameObject obj, Type type) => obj.Components.First(type.IsInstanceOfType);

    /// <summary>
    /// Looks the field up on the runtime type, public or not. A private field of a base class is
    /// not found, and the null FieldInfo then throws NullReferenceException.
    /// </summary>
    public static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

    private static void Set(object owner, string field, object value) => owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
}
