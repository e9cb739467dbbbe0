/*
 * PlayMaker action that passes showInmediate to the assigned UIWindow's Show when its state is
 * entered, then finishes at once.
 */
using UnityEngine;

[HutongGames.PlayMaker.Tooltip("Shows a window")]
[HutongGames.PlayMaker.ActionCategory("Windows")]
public class Window_Show : HutongGames.PlayMaker.FsmStateAction
{
    public UIWindow window;
    public bool showInmediate;

    public override void OnEnter()
    {
        window.Show(showInmediate);
        Finish();
    }
}
