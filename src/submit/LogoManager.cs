/*
 * Shows two logo sprites in turn on one SpriteRenderer while the next scene loads in the
 * background. A state machine shows the first logo for dispTime and fades it out over fadeoutTime.
 * It then swaps in the second sprite, changes its alpha over fadeoutTime, and shows it for
 * dispTime. Finally it passes the held load to SceneManager.SceneChange. Holding the left mouse
 * button makes that hand-off early.
 */
using UnityEngine;

namespace submit{
    public class LogoManager : MonoBehaviour {
        enum STATE{
            FENNEFEN_LOGO_WAIT,
            FENNEFEN_FADE_OUT,
            WAIT,
            BRIVEREX_LOGO_WAIT,
            BRIVEREX_FADE_OUT,
        }
        public Sprite fennefenSprite;
        public Sprite briverexSprite;
        
        public float dispTime     = 1.0f;
        public float fadeoutTime  = 0.5f;
        public string nextSceneName = "submit_Launchar_tate";
        
        /// <summary>
        /// mPreState tracks the last state seen. mIsChangeState starts true so the first state's
        /// setup runs on the first frame.
        /// </summary>
        STATE        mState           = STATE.FENNEFEN_LOGO_WAIT;
        STATE        mPreState        = STATE.FENNEFEN_LOGO_WAIT;
        GameTimer    timer; 
        SpriteRenderer mSR;
        bool mIsChangeState = true;
        bool mIsChangeScene = false;
        
        AsyncOperation mAsync;
        
        // Use this for initialization
        void Start () {
            mSR = GetComponent<SpriteRenderer>();
            
            
            // The scene loads asynchronously but activation is held by allowSceneActivation, so
            // the logos play during the load.
            mAsync = Application.LoadLevelAsync(nextSceneName);
            mAsync.allowSceneActivation = false;
            
            PopupWindow.AddLaunchCount();
            
            Application.targetFrameRate = 60;
        }
        
        // Update is called once per frame
        void Update () {
            // A state set during one frame is noticed here on the next frame. Its setup branch
            // then runs once before mIsChangeState is cleared at the bottom.
            if(mState != mPreState){
                mPreState = mState;
                mIsChangeState = true;
            }
            
            switch(mState)
            {
            case STATE.FENNEFEN_LOGO_WAIT:
                if(mIsChangeState)
                {
                    mSR.sprite = fennefenSprite;
                    mSR.color  = AlphaChange(mSR.color, 1.0f);
                    timer      = new GameTimer(dispTime);
                }
                
                if(timer.Update())
                {
                    mState = STATE.FENNEFEN_FADE_OUT;
                }
                break;
            case STATE.FENNEFEN_FADE_OUT:
                if(mIsChangeState)
                {
                    timer      = new GameTimer(fadeoutTime);
                }
                
                timer.Update();
                mSR.color = AlphaChange(mSR.color, timer.timeInverseRate);
                
                if(timer.IsTimeUp())
                {
                    mState = STATE.WAIT;
                }
                break;
            // Despite its name, this state swaps in the second sprite and sets alpha from
            // timer.timeRate, where the previous state used timeInverseRate.
            case STATE.WAIT:
                if(mIsChangeState)
                {
                    mSR.sprite = briverexSprite;
                    timer      = new GameTimer(fadeoutTime);
                }
                
                timer.Update();
                mSR.color = AlphaChange(mSR.color, timer.timeRate);
                
                if(timer.IsTimeUp())
                {
                    mState = STATE.BRIVEREX_LOGO_WAIT;
                }
                break;
            case STATE.BRIVEREX_LOGO_WAIT:
                if(mIsChangeState)
                {
                    mSR.color = AlphaChange(mSR.color, 1.0f);
                    timer     = new GameTimer(dispTime);
                }
                
                if(timer.Update())
                {
                    mState = STATE.BRIVEREX_FADE_OUT;
                }
                break;
            case STATE.BRIVEREX_FADE_OUT:
                // mIsChangeScene makes the final state request the scene change only once.
                if(mIsChangeState && !mIsChangeScene)
                {
                    SceneManager.SceneChange(mAsync);
                    mIsChangeScene = true;
                }
                break;
            }
            mIsChangeState = false;
            
            // This path calls SceneChange on every frame the button is held, until the final state
            // has made its own request.
            if(Input.GetMouseButton(0) && !mIsChangeScene)
            {
                SceneManager.SceneChange(mAsync);
            }
        }
        
        /// <summary>
        /// Returns a copy with alpha set to alpha × maxAlpha; with the default maxAlpha of 1,
        /// AlphaChange(c, 0.5f) gives c with a = 0.5.
        /// </summary>
        Color AlphaChange(Color color, float alpha, float maxAlpha=1.0f)
        {
            Color re = color;
            re.a = alpha*maxAlpha;
            return re;
        }
    }
}
