/*
 * Shows the generator's operationProgress as two fills whose Z rotations are tweened every frame,
 * plus an optional percentage label. At progress 1 or more it fades the canvas group out and
 * destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class loaderScript : MonoBehaviour
{
    [SerializeField] private RectTransform fill1;
    [SerializeField] private RectTransform fill2;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private string textBeforePercents;
    [SerializeField] private LeanTweenType tweenType;
    [SerializeField] private float tweenSpeed;


    void Start()
    {
        // Both fills start at 180 degrees, the empty position that Update's targets count down
        // from.
        fill1.rotation = fill2.rotation = Quaternion.Euler(0, 0, 180);
    }

    void Update()
    {
        if (generator.generatorInstance.operationProgress <= 0.5f)
        {
            // First half: progress 0.25 gives 180 - 0.5*180 = 90 degrees for fill1, while fill2
            // stays at 180.
            LeanTween.rotateZ(fill1.gameObject, 180 - (generator.generatorInstance.operationProgress * 2) * 180, tweenSpeed)
                .setEase(tweenType);

            LeanTween.rotateZ(fill2.gameObject, 180, tweenSpeed)
                .setEase(tweenType);
        }
        else if (generator.generatorInstance.operationProgress < 1)
        {
            // Second half: progress 0.75 gives 180 - 0.5*180 = 90 for fill2, and fill1 is held at
            // 0.
            LeanTween.rotateZ(fill2.gameObject, 180 - ((generator.generatorInstance.operationProgress - 0.5f) * 2) * 180, tweenSpeed)
                .setEase(tweenType);

            LeanTween.rotateZ(fill1.gameObject, 0, tweenSpeed)
                .setEase(tweenType);
        }
        else
        {
            LeanTween.alphaCanvas(canvasGroup, 0, .2f)
                .setOnComplete(() => { Destroy(gameObject); });
        }

        if(label != null)
        {
            label.text = string.Format("{0} {1}%",  textBeforePercents, Mathf.Round(generator.generatorInstance.operationProgress * 100));
        }
    }
}
