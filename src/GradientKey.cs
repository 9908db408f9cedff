/*
 * Makes one draggable colour stop on the gradient bar. On Start it picks a random colour, takes
 * its position from the cursor, adds itself to the interface manager's key list, makes itself the
 * current key and asks for a UI refresh. Selection is read from the manager's currentGradientKey:
 * a key grows when picked and shrinks in Update once another key becomes current. Drag handlers
 * move the key along the bar and ask the manager to update the gradient.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GradientKey : MonoBehaviour
{
    public Color color;
    /// <summary>
    /// time is the key's position along the bar, from 0 to 1.
    /// </summary>
    public float alpha, time;

    [SerializeField] private Image myImage;

    /// <summary>
    /// Starts true so the first Update shrinks this key if another key is already current.
    /// </summary>
    private bool selected = true;

    RectTransform parentTransform;
    RectTransform myTransform;

    // Start is called before the first frame update
    void Start()
    {
        parentTransform = interfaceManager.IMInstance.gradientKeyParent.gameObject.GetComponent<RectTransform>();
        myTransform = gameObject.GetComponent<RectTransform>();
        color = Color.HSVToRGB(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        alpha = 1f;
        MoveOnCursor();
        interfaceManager.IMInstance.gradientKeys.Add(this);
        interfaceManager.IMInstance.currentGradientKey = this;
        interfaceManager.IMInstance.UpdateColorInterface();
        interfaceManager.IMInstance.UpdateGradient(false);
        OnSelect();
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha is kept apart from color, and the image is rebuilt from both every frame.
        myImage.color = new Color(color.r, color.g, color.b, alpha);
        if(interfaceManager.IMInstance.currentGradientKey != this && selected)
        {
            selected = false;
            OnUnselect();
        }
    }

    public void Click()
    {
        OnSelect();
        interfaceManager.IMInstance.currentGradientKey = this;
        interfaceManager.IMInstance.ToggleColorEditor(true);
    }

    public void StartDrag()
    {
        OnSelect();
        interfaceManager.IMInstance.currentGradientKey = this;
    }

    public void Drag()
    {
        MoveOnCursor();
        interfaceManager.IMInstance.UpdateGradient(true);
    }

    public void EndDrag()
    {
        MoveOnCursor();
        interfaceManager.IMInstance.UpdateGradient(false);
        interfaceManager.IMInstance.ToggleColorEditor(true);
    }

    public void OnSelect()
    {
        selected = true;
        LeanTween.scale(gameObject, Vector3.one * 1.5f, 0.3f).setEase(interfaceManager.IMInstance.defaultTween);
    }

    public void OnUnselect()
    {
        LeanTween.scale(gameObject, Vector3.one, 0.3f).setEase(interfaceManager.IMInstance.defaultTween);
    }

    public void MoveOnCursor()
    {
        // Works out the parent bar's rectangle from its world position and lossy scale, with the
        // position taken as its centre.
        Vector2 parentSize = Vector2.Scale(parentTransform.rect.size, parentTransform.lossyScale);
        Rect parentRect = new Rect((Vector2)parentTransform.position - parentSize * 0.5f, parentSize);
        float mouseX = Input.mousePosition.x;
        // Turns the cursor's x into a fraction of the bar. Example: xMin 100, width 400, mouse x
        // 300 gives 0.5. The clamp keeps keys on the bar.
        time = (mouseX - parentRect.xMin) / parentRect.size.x;
        time = Mathf.Clamp(time, 0f, 1f);
        // Equal x anchors pin the key to that fraction of the bar. The y anchors from 0 to 1 make
        // it span the full height.
        myTransform.anchorMin = new Vector2(time, 0f);
        myTransform.anchorMax = new Vector2(time, 1f);
    }

}
