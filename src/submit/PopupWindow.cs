/*
 * Asks the player for a review through a native popup. AddLaunchCount stores a launch count in
 * PlayerPrefs. When DisplayPopupWindowHighScore (in FIRST state) or DisplayPopupWindow (in
 * LATE_POPUP state) finds at least three counts, Update waits one second, which a Fire1 press
 * cancels, then opens the popup and zeroes the count. The popup's answer sets the saved state: YES
 * opens url and, like OTHER, ends the prompts for good, while CANCEL moves to LATE_POPUP.
 */
using UnityEngine;

namespace submit
{
public class PopupWindow : MonoBehaviour {
	public enum STATE {
		FIRST,
		LATE_POPUP,
		NO_POPUP_FOREVER
	}

	private static float	POPUP_WAIT_TIME = 1f;
	private static int		POPUP_COUNT = 3;
	private static string	STATE_KEY		= "submit_launch_key_state";
	private static string	LAUNCH_COUNT_KEY	= "submit_launch_key_count";

	private static PopupWindow mInstance;

	public static PopupWindow Instance {
		get{
			if (mInstance == null) {
				// Found lazily in the loaded scene; it stays null when no PopupWindow exists.
				mInstance = FindObjectOfType<PopupWindow> ();
			}
			
			return mInstance;
		}
	}

	private string title;
	private string mes;
	private string yes_str;
	private string url = UrlToReview.url;


	public int		mLaunchCount	= 0;	// 起動回数 or ハイスコア回数
	public int		mState			= (int)STATE.FIRST;

	private bool	mIsPopup		= false;	
	private bool	mIsPopupWait	= false;

	private bool	isPressYes = false;			// Yesボタンを押されたらtrue

	private GameTimer	mTimer;

	void Start () {
		if (UrlToReview.GetiOSVersion () < 7f)	{	// iOS6以下の場合
			title = UrlToReview.ios6Title;
			mes = UrlToReview.ios6Mes;
			yes_str = UrlToReview.ios6Yes;
		} else {
			title = UrlToReview.title;
			mes = UrlToReview.mes;
			yes_str = UrlToReview.yes;
		}

		mTimer = new GameTimer (POPUP_WAIT_TIME);
		// The timer starts full, and each display request resets it so the whole second is waited.
		mTimer.SetFullTime ();

		mState = PlayerPrefs.GetInt (STATE_KEY, (int)STATE.FIRST);
		// Read once here, so increments that AddLaunchCount saves later are not seen by this
		// instance.
		mLaunchCount = PlayerPrefs.GetInt (LAUNCH_COUNT_KEY, 0);
	}

	//	アプリが起動された時に一度だけ呼ばれます。
	//  プレイヤーが連続でゲームを行った場合、は一度しかカウントされません。
	public static void AddLaunchCount() {
		PopupWindow.STATE state = (PopupWindow.STATE)PlayerPrefs.GetInt (STATE_KEY, (int)PopupWindow.STATE.FIRST);
		// Once the player has answered YES or OTHER, launches stop being counted.
		if (state == PopupWindow.STATE.NO_POPUP_FOREVER) {
			Debug.Log("PopupWindow : STATE.NO_POPUP_FOREVER");
			return; 
		}

		int count = PlayerPrefs.GetInt (LAUNCH_COUNT_KEY, 0);
		count++;
		Debug.Log ("PopupWindow : " + count);
		PlayerPrefs.SetInt (LAUNCH_COUNT_KEY, count);
	}

	// ゲームを開始した時に、上記２を呼んで起動回数を増加させる.
	// ゲームオーバー時にこの関数を呼んで、ポップアップ表示チェックをする.
	// 注意：毎回ポップアップを出すわけではなく、ゲームオーバー時は、ポップアップ表示の条件チェックのみ.
	public void DisplayPopupWindow() {
		Debug.Log("PopupWIndow : DisplayWindow");
		if(mState != (int)STATE.LATE_POPUP) {
			return;
		}

		if (mLaunchCount >= POPUP_COUNT)
		{
			// ポップアップ表示.
			mIsPopupWait	= true;
			mIsPopup		= false;
			mTimer.Reset ();
			Debug.Log ("PopupWIndow : START POPUP");
		}
	}
	public void DisplayPopupWindowHighScore() {
		Debug.Log("PopupWIndow : DisplayWindowHighScore");
		if( mState != (int)STATE.FIRST ) {
			return;
		}
		
		if ( mLaunchCount >= POPUP_COUNT) 
		{
			// ポップアップ表示.
			mIsPopupWait	= true;
			mIsPopup		= false;
			mTimer.Reset();
			
		}
	}
	//	操作などがあれば、キャンセルするためのメソッド.
	//	基本的な処理は、PopupWindowのpublicメソッドを埋め込むことを想定.
	public void StopPopupWindow() {
		mIsPopupWait = false;
		mIsPopup = false;
		mTimer.Reset();
	}

	// 現在ポップアップを表示中かどうか.
	// 表示中の場合は、ポップアップのYesを選んだら、URLを開く.
	public bool IsPopupWindow() {
		return mIsPopup;
	}

	void Update() {
		if(mIsPopupWait) {
			// ポップアップ表示を待つ
			if (mTimer.Update()) {
				// poppu window
				Debug.Log("PopupWIndow : Popup");
				mIsPopup		= true;
				mIsPopupWait	= false;
				PopupUtility.OpenPopupWindow (title, mes, yes_str);
				// Zeroed in memory and in storage, so three more counts are needed before the next
				// prompt.
				mLaunchCount	= 0;
				PlayerPrefs.SetInt(LAUNCH_COUNT_KEY, 0);
			} else if (Input.GetButtonDown ("Fire1")) {
				// stop
				Debug.Log("PopupWIndow : Tap");
				mIsPopup = false;
				mIsPopupWait = false;
				mTimer.Reset ();
			}
		}
		if(!mIsPopup) {
			return;
		}

		PopupUtility.RESULT result = PopupUtility.getResult ();
		switch (result) {
		case PopupUtility.RESULT.NONE:
			break;

		case PopupUtility.RESULT.YES:
			// 二重押し防止
			if( isPressYes ) {
				return; 
			}
			isPressYes = true;
			// クチコミをお願いします.
			Application.OpenURL(url);
			mIsPopup = false;
			mState = (int)STATE.NO_POPUP_FOREVER;	// iPhoneストアでのフィードバックが決まったら.
			PlayerPrefs.SetInt (STATE_KEY, mState );
			break;
		case PopupUtility.RESULT.CANCEL:
			mIsPopup = false;
			// Declining keeps prompts alive, but from now on only game-over checks through
			// DisplayPopupWindow can show them.
			mState = (int)STATE.LATE_POPUP;
			PlayerPrefs.SetInt (STATE_KEY, mState );
			break;
		case PopupUtility.RESULT.OTHER:
			mIsPopup = false;
			mState = (int)STATE.NO_POPUP_FOREVER;	// iPhoneストアでのフィードバックが決まったら.
			PlayerPrefs.SetInt (STATE_KEY, mState );
			break;
		}
	}
	public void AddResultCount() {
	}

}
}
