/*
 * Fades NGUI widgets by stepping one alpha value from alphaFrom toward alphaTo. On state entry it
 * collects the UIWidget on the target object, plus those on its children when recursive is set.
 * Each frame it writes the current alpha to every collected widget.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.GUI)]
    [Tooltip( "Fade in or out." )]
    public class NGUIFader : FsmStateAction {
        [RequiredField]
        public FsmGameObject NGUIGameobject;
        [RequiredField]
        [Tooltip( "Fade in or out." )]
        public FsmFloat alphaFrom = 0.0f;
        [RequiredField]
        [Tooltip( "Fade in or out." )]
        public FsmFloat alphaTo = 1.0f;
        private float currentAlpha;
        [RequiredField]
        [Tooltip( "Fade out speed." )]
        [HasFloatSlider( 0f, 10f )]
        public FsmFloat speed = 1f;
        [Tooltip( "Event to send when finished." )]
        public FsmEvent finishEvent;
        public FsmBool recursive = false;
        private UIWidget uiWidget = null;
        private List<UIWidget> widgetList =new List<UIWidget>();

        public override void Reset() {
            widgetList.Clear();
        }

        public override void OnEnter() {
            currentAlpha = alphaFrom.Value;
            // Clearing here stops widgets from an earlier entry of the state from piling up in the
            // list.
            widgetList.Clear();
            if (!recursive.Value) {
                uiWidget = NGUIGameobject.Value.GetComponent<UIWidget>();
                if (uiWidget) {
                    widgetList.Add(uiWidget);
                }
            }
            else {
                FindWidgets();
            }
        }

        private void FindWidgets() {
            uiWidget = NGUIGameobject.Value.GetComponent<UIWidget>();
            if (uiWidget) {
                widgetList.Add ( uiWidget );
            }
            uiWidget = null;
            // Unity's GetComponentsInChildren also searches the object itself, so the root widget
            // can be listed again.
            UIWidget[] widgets = NGUIGameobject.Value.GetComponentsInChildren<UIWidget>();
            foreach(UIWidget widget in widgets){
                widgetList.Add ( widget );
            }
        }

        public override void OnUpdate() {
            // When the two values are equal, neither branch runs and alpha stays at alphaFrom, so
            // the finish check passes on the first frame.
            if (alphaFrom.Value < alphaTo.Value) {
                currentAlpha += (speed.Value * Time.deltaTime);
                // Clamping to the exact target lets the equality test below succeed. For example,
                // going from 0 to 1 at speed 2 with 0.1 s frames, alpha grows by 0.2 per frame and
                // stops at 1 after five frames.
                if (currentAlpha >= alphaTo.Value)
                    currentAlpha = alphaTo.Value;
            }
            else if (alphaFrom.Value > alphaTo.Value) {
                currentAlpha -= (speed.Value * Time.deltaTime);
                if (currentAlpha <= alphaTo.Value)
                    currentAlpha = alphaTo.Value;
            }
            foreach(UIWidget widget in widgetList){
                widget.alpha = currentAlpha;
            }
            // With no finishEvent, the action never finishes and keeps writing the target alpha
            // every frame.
            if (currentAlpha == alphaTo.Value && finishEvent != null) {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
