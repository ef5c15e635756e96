/*
 * Makes a sprite with a 2D collider act as a button. Pressing the mouse over its collider shrinks
 * it by PushScale, and releasing over the same collider sends OnTap to this GameObject's
 * components. Each button checks hits itself by comparing the collider under the pointer with its
 * own.
 */
using UnityEngine;

namespace c03t05{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(BoxCollider2D))]
    public class GUI_Button : MonoBehaviour {
        public enum UISound{
            UI_ENTER,
            UI_CANCEL,
        }
        
        public Camera GUICamera;
        [HideInInspector]
        public Color defaultColor;
        
        private Collider2D mGotButton;
        private bool       mIsPush;
        private Vector3    mPushScale;
        
        public  float      PushScale;

        void Awake(){
            defaultColor = GetComponent<SpriteRenderer>().color;
            // The pushed scale is computed once, and release divides by PushScale to get back the
            // Awake scale. For example, 1 × 0.9 gives 0.9, and 0.9 / 0.9 gives 1, so PushScale
            // must be nonzero.
            mPushScale   = transform.localScale * PushScale;
        }

        void Update () {
            if(Input.GetMouseButtonDown(0)){
                Vector3 mousePosition = GUICamera.ScreenToWorldPoint(Input.mousePosition);
                
                mGotButton = Physics2D.OverlapPoint(mousePosition);
                
                if(Equals(mGotButton, gameObject.GetComponent<Collider2D>())){
                    mGotButton.transform.localScale = mPushScale;
                    var color = mGotButton.gameObject.GetComponent<SpriteRenderer>().color;
                    mGotButton.gameObject.GetComponent<SpriteRenderer>().color = color;
                    mIsPush = true;
                }
            }
            
            // Scale and colour are restored on any release after a press on this button. OnTap
            // fires only when the release point hits the same collider, so dragging off cancels
            // the tap.
            if(Input.GetMouseButtonUp(0) && mIsPush){
                mGotButton.transform.localScale = mPushScale / PushScale;
                mGotButton.gameObject.GetComponent<SpriteRenderer>().color = defaultColor;
                
                Vector3 mousePosition = GUICamera.ScreenToWorldPoint(Input.mousePosition);
                Collider2D gotButton_2 = Physics2D.OverlapPoint(mousePosition);
                mIsPush = false;
                if(Equals(mGotButton, gotButton_2)){
                    SendMessage("OnTap");
                }    
            }
        }
    }
}
