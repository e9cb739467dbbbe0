using UnityEngine;

/// <summary>
/// The keyboard keys the gesture managers and skills read: held this frame in key, pressed this
/// frame in key.down and released this frame in key.up.
/// </summary>
public class UniversalInput : MonoBehaviour
{
    /// <summary>
    /// A, D, W and S are those keys; Action and Switch are the named buttons of the input settings.
    /// </summary>
    public class Keys
    {
        public bool A, D, W, S, Action, Switch;
    }

    public class KeyState : Keys
    {
        public Keys down = new Keys();
        public Keys up = new Keys();
    }

    private static KeyState mvKey = new KeyState();

    /// <summary>
    /// Read from the engine's input whenever asked, so the flags belong to the current frame
    /// whether the reader updates before or after this component.
    /// </summary>
    public static KeyState key
    {
        get
        {
            ReadKeys();
            return mvKey;
        }
    }

    private static void ReadKeys()
    {
        mvKey.A = Input.GetKey(KeyCode.A);
        mvKey.D = Input.GetKey(KeyCode.D);
        mvKey.W = Input.GetKey(KeyCode.W);
        mvKey.S = Input.GetKey(KeyCode.S);
        mvKey.Action = Input.GetButton(InputManager.STR_ACTION);
        mvKey.Switch = Input.GetButton(InputManager.STR_CAMERA_SWITCH);

        mvKey.down.A = Input.GetKeyDown(KeyCode.A);
        mvKey.down.D = Input.GetKeyDown(KeyCode.D);
        mvKey.down.W = Input.GetKeyDown(KeyCode.W);
        mvKey.down.S = Input.GetKeyDown(KeyCode.S);
        mvKey.down.Action = Input.GetButtonDown(InputManager.STR_ACTION);
        mvKey.down.Switch = Input.GetButtonDown(InputManager.STR_CAMERA_SWITCH);

        mvKey.up.A = Input.GetKeyUp(KeyCode.A);
        mvKey.up.D = Input.GetKeyUp(KeyCode.D);
        mvKey.up.W = Input.GetKeyUp(KeyCode.W);
        mvKey.up.S = Input.GetKeyUp(KeyCode.S);
        mvKey.up.Action = Input.GetButtonUp(InputManager.STR_ACTION);
        mvKey.up.Switch = Input.GetButtonUp(InputManager.STR_CAMERA_SWITCH);
    }
}
