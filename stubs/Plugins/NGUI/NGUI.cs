// Stand-in for NGUI: widgets, labels, sprites and fonts keep their values (colour, alpha, text, sprite name); nothing is drawn. The UI camera sends press and click events to the collider under the mouse or touch; button messages call their target.
using UnityEngine;

/// <summary>Base of everything NGUI draws: a colour whose alpha is the widget's opacity.</summary>
public class UIWidget : MonoBehaviour
{
    private Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }
}

public class UILabel : UIWidget
{
    private string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }

    public UIFont font { get; set; }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

/// <summary>A bitmap font, as a prefab carries it.</summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>
/// The camera that sends NGUI's input events: OnPress(true) to the collider under the mouse button
/// or the first touch as it goes down, OnPress(false) to it as it comes up, and OnClick when it comes
/// up over the same object. It raycasts through its camera into the layers the camera sees. A
/// handheld device takes touches, a desktop the mouse.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The object that has the input focus.</summary>
    public static GameObject selectedObject;

    private GameObject mPressed;

    void Update()
    {
        bool down, up;
        Vector3 position;
        if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            if (Input.touchCount == 0)
                return;
            Touch touch = Input.GetTouch(0);
            down = touch.phase == TouchPhase.Began;
            up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            position = touch.position;
        }
        else
        {
            down = Input.GetMouseButtonDown(0);
            up = Input.GetMouseButtonUp(0);
            position = Input.mousePosition;
        }

        if (down)
        {
            mPressed = Raycast(position);
            selectedObject = mPressed;
            if (mPressed != null)
                mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        }
        if (up && mPressed != null)
        {
            GameObject pressed = mPressed;
            mPressed = null;
            pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (Raycast(position) == pressed)
                pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The object whose collider is nearest under the screen point, or null.</summary>
    private GameObject Raycast(Vector3 position)
    {
        Camera cam = GetComponent<Camera>();
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(position), out hit, float.PositiveInfinity, cam.cullingMask))
            return hit.collider.gameObject;
        return null;
    }
}

/// <summary>Calls functionName on target (this object when none) when the button is clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (enabled && !string.IsNullOrEmpty(functionName))
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}
