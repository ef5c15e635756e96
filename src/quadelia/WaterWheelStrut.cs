/*
 * Optionally tints this strut's sprite with the serialized colour once at start.
 */
using UnityEngine;

namespace quadelia
{
    public class WaterWheelStrut : MonoBehaviour
    {
        [SerializeField]
        private bool mIsChangeColor;
        [SerializeField]
        private Color mColor = new Color(0.72f, 0.72f, 0.72f, 1.0f);

        // Use this for initialization
        void Start()
        {
            // The colour is applied only when the flag is set in the inspector.
            if(mIsChangeColor) {
                gameObject.GetComponent<SpriteRenderer>().color = mColor;
            }
        }
    }
}
