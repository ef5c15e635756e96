/*
 * Opens a window through its Animator once the player is within ActiveRange on X. If throwing is
 * enabled, it then counts game-scaled time to PreliminaryActionTime and launches the assigned
 * Flowerpot once with mVelocity. The thrown object stays hidden until that moment. While inactive,
 * an editor gizmo shows the trigger distance.
 */
using UnityEngine;

namespace quadelia
{
    public class Window : MonoBehaviour
    {
        private Animator mAnimator;

        [SerializeField]
        //投げるか
        private bool isThrow = true;

        [SerializeField]
        //投げるまでにかかる時間
        private float PreliminaryActionTime = 1.0f;
        //ここから計算した時間だけ進んだら投擲する

        private float mTimer;
        /// <summary>
        /// Becomes true the first time the player is in range and is never reset in Update.
        /// </summary>
        private bool isActive;

        [SerializeField]
        private GameObject ThrownObject;
        //投げる無機物
        private Flowerpot mThrownObject;

        [SerializeField]
        private Sprite ThrownObjectSprite;//errorCheck

        /// <summary>
        /// Ensures only one throw per window.
        /// </summary>
        private bool isThrew;//既に投げてるか

        [SerializeField]
        private Vector3 mVelocity = Vector3.zero;

        [SerializeField]
        private float ActiveRange = 0.7f;

        private void Start()
        {
            // The thrown object must be assigned in the scene.
            if (ThrownObject == null)
                Debug.LogError("Window.cs Start() : Thrown object is not fixed!");
            mThrownObject = ThrownObject.GetComponent<Flowerpot>();
            if (ThrownObjectSprite != null)
                mThrownObject.setSprite(ThrownObjectSprite);

            // Hidden until ThrowObject activates it.
            ThrownObject.SetActive(false);

            if (PreliminaryActionTime <= 0)
            {
                Debug.LogWarning("Window.cs Start() : PreliminaryActionTime must be greater than 0sec; fixed to default length.");
                // A non-positive delay would throw on the first active frame, so it is replaced by
                // 1 second.
                PreliminaryActionTime = 1.0f;
            }

            Init();

            mAnimator = transform.GetComponent<Animator>();
        }

        private void Init()
        {
            mTimer = 0;
            isActive = false;
        }

        private void Update()
        {
            if (!isActive)
            {
                // Until the player comes within range, nothing else in Update runs.
                if (Singleton<MainCameraManager>.Instance.
                    GetDistanceXFromPlayer(transform.position) < ActiveRange)
                {
                    isActive = true;
                    // Runs once, on the frame the window becomes active.
                    mAnimator.SetTrigger("Open");
                }
                else
                    return;
            }

            // A window that does not throw still opens.
            if (!isThrow || isThrew)
                return;

            mTimer += Time.deltaTime * GameTimer.getTimeScale();
            if (mTimer >= PreliminaryActionTime)
            {
                ThrowObject();
            }
        }

        private void ThrowObject()
        {
            isThrew = true;
            // The velocity is handed over before activation.
            mThrownObject.setThrow(mVelocity);
            ThrownObject.SetActive(true);
        }

        //ActiveRageの目安になるかなーって
        private void OnDrawGizmos()
        {
            // The range line is drawn only until the window activates.
            if (isActive)
                return;
            Vector3 endPos = transform.position;
            // The gizmo treats ActiveRange as a fraction of MainCameraManager.WORLD_WIDTH and
            // draws it to the left of the window.
            endPos.x -= ActiveRange * MainCameraManager.WORLD_WIDTH;
            Gizmos.DrawLine(transform.position, endPos);
            Gizmos.DrawLine(endPos + Vector3.up * 3, endPos + Vector3.down * 3);
        }
    }
}
