/*
 * Lets a held UI button nudge one numeric field of the camera's generator component, found by name
 * through reflection, each frame while it stays pressed. BeginPress turns on the per-frame Pressed
 * calls from Update, and EndPress or PointerExit turns them off through Exit. Pressed grows a
 * float or one Vector2 component steadily with time, and steps an int by one at a rate set by
 * speed. Both Pressed and Exit redraw the interface values and ask the generator for a new image.
 */
using TMPro;
using UnityEngine;

public class AddSubButton : MonoBehaviour
{
    public float speed = 1;
    /// <summary>
    /// Fixed at 1, so the step rate depends on speed alone.
    /// </summary>
    private const float speedMultiplicator = 1;

    public string fieldName;
    /// <summary>
    /// Names the Vector2 member to change when fieldName points to a Vector2.
    /// </summary>
    public string fieldInFieldName;
    /// <summary>
    /// Seconds since the int field last stepped; Pressed adds frame time to it.
    /// </summary>
    private float lastIntChangeTime = 0;

    private bool pressed = false;

    private System.Reflection.FieldInfo myField;
    private generator generator;

    interfaceManager iManager;
    // Start is called before the first frame update
    void Start()
    {
        generator = Camera.main.gameObject.GetComponent<generator>();
        iManager = Camera.main.gameObject.GetComponent<interfaceManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(pressed)
        {
            Pressed();
        }
    }

    public void Pressed()
    {
        myField = typeof(generator).GetField(fieldName);
        object myVal = myField.GetValue(generator);
        if (myVal.GetType() == typeof(Vector2))
        {
            System.Reflection.FieldInfo infos = typeof(Vector2).GetField(fieldInFieldName);
            object val = infos.GetValue(myVal);
            // Vector2 is a struct, so this changes only the boxed copy held in myVal, and the next
            // line writes that copy back to the generator. Example: speed 1 at 60 frames per
            // second adds about 0.0167 each frame.
            infos.SetValue(myVal, (float)val + speed * speedMultiplicator * Time.deltaTime);
            myField.SetValue(generator, myVal);
        }
        else if(myVal.GetType() == typeof(float))
        {
            myField.SetValue(generator, System.Convert.ToSingle(myVal) + speed * speedMultiplicator * Time.deltaTime);
        }
        else if (myVal.GetType() == typeof(int))
        {
            // Steps once every 1/|speed| seconds. Example: speed 2 allows a step once more than
            // 0.5 s has built up. A negative speed counts down.
            if (lastIntChangeTime > 1f / (Mathf.Abs(speed) * speedMultiplicator))
            {
                myField.SetValue(generator, System.Convert.ToInt32(myVal) + (speed > 0 ? 1 : -1));
                lastIntChangeTime = 0;
            }
            lastIntChangeTime += Time.deltaTime;
        }
        else
        {
            Debug.LogError(string.Format("Le type {0} n'est pas pris en charge!", myVal.GetType()));
        }
        iManager.ShowValues();
        // Runs on every held frame, while Exit below also clears all textures and passes false
        // instead.
        generator.instantiateImageOnCamera(true);
    }

    public void Exit()
    {
        iManager.ShowValues();
        generator.deleteAllTextures();
        generator.instantiateImageOnCamera(false); 
    }

    #region Buttons
    public void BeginPress()
    {
        pressed = true;
    }

    public void EndPress()
    {
        Exit();
        pressed = false;
    }

    public void PointerExit()
    {
        // Only ends the press if the left button is still down as the pointer leaves.
        if(Input.GetMouseButton(0))
        {
            Exit();
            pressed = false;
        }
    }
    #endregion

}
