/*
 * Detects a left-click or tap on this object's box and records it in mIsTouch for subclasses to
 * act on. On each press, the pointer is converted to world space and tested against the
 * BoxCollider2D size, scaled by the object's local scale and centred on its position.
 */
using UnityEngine;

//プレイヤー名のボタンと難易度ボタンの基本クラス
namespace quadelia
{
    public class BaseInterface : MonoBehaviour
    {
        /// <summary>
        /// Set by the hit test and left for subclasses to read and clear.
        /// </summary>
        protected bool mIsTouch = false;

        // Use this for initialization
        protected virtual void Start()
        {
        }

        // Update is called once per frame
        protected virtual void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                //ぼたん当たり判定
                Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                BoxCollider2D box = GetComponent<BoxCollider2D>();

                // Makes the pointer relative to the object so the box test can use symmetric
                // half-size bounds.
                mouse -= transform.position;

                // The half-extent is half the box size times local scale. A box width of 2 at
                // scale 1.5 accepts x offsets from -1.5 to 1.5.
                if (mouse.x >= box.size.x * -0.5f * transform.localScale.x &&
                    mouse.x <= box.size.x * 0.5f * transform.localScale.x &&
                    mouse.y >= box.size.y * -0.5f * transform.localScale.y &&
                    mouse.y <= box.size.y * 0.5f * transform.localScale.y)
                {
                    mIsTouch = true;
                }
            }
        }
        protected virtual void OnMouseDown()
        {
        }
    }
}
