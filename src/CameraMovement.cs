/*
 * Pans the orthographic camera by mouse drag and zooms it with the scroll wheel, easing the size
 * toward a target with SmoothDamp. Input is ignored while the export menu is open, but smoothing
 * keeps running. centerCamera moves the camera to the origin and eases the size to 2 over about a
 * second.
 */
using System.Collections;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    Camera myCam;
    public float zoomSpeed;
    public float zoomSmoothSpeed;

    private Vector2 dragStart;
    private float zoomObj;
    private float zoomVelocity;

    // Start is called before the first frame update
    void Start()
    {
        myCam = gameObject.GetComponent<Camera>();
        zoomObj = myCam.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if(!interfaceManager.IMInstance.exportMenuOpen)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(2))
            {
                // World point under the cursor when the drag starts. Moving the camera by the
                // cursor's later offset keeps that point under the cursor.
                dragStart = myCam.ScreenToWorldPoint(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
            {
                // The Vector2 casts drop z, so the camera's depth never changes.
                gameObject.transform.position -= (Vector3)(Vector2)myCam.ScreenToWorldPoint(Input.mousePosition) - (Vector3)dragStart;
            }
            // The change scales with zoomObj, so zoom is relative. Example: zoomSpeed 0.5, scroll
            // 0.1, size 4 gives 4 − 0.2 = 3.8. Scrolling forward zooms in.
            zoomObj += Input.GetAxis("Mouse ScrollWheel") * zoomSpeed * (-1) * zoomObj;
        }
        myCam.orthographicSize = Mathf.SmoothDamp(myCam.orthographicSize, zoomObj, ref zoomVelocity, zoomSmoothSpeed);

    }

    public void centerCamera()
    {
        StartCoroutine(centerCameraCoroutine());
    }

    IEnumerator centerCameraCoroutine()
    {
        LeanTween.move(gameObject, Vector2.zero, 1f);
        float start = myCam.orthographicSize;
        for(float t = 0; t<1; t+= Time.deltaTime)
        {
            // Sets zoomObj as well, so the SmoothDamp in Update holds the eased size and does not
            // pull it back.
            myCam.orthographicSize = zoomObj = LeanTween.easeInOutCubic(start, 2f, t);
            yield return new WaitForEndOfFrame();
        }
        myCam.orthographicSize = 2f;
    }
}
