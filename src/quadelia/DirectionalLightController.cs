/*
 * Steps a Light's colour through the LevelColor array each time the static LevelUp flag is raised,
 * fading linearly over mChangeTime. While GameTimer.Rate is negative, the shown colour is pulled
 * toward gray in proportion to the rate. Because the flag is static, whichever instance's Update
 * reads it first clears it. Update runs the level check, then ChangeColor, then UpdateColor, so
 * the light always shows this frame's fade step.
 */
using UnityEngine;


namespace quadelia
{
	/// <summary>
	/// DirectionalLightの色変化を制御するコントローラー
	/// </summary>
	[RequireComponent (typeof (Light))]
	public class DirectionalLightController : MonoBehaviour
	{
		// 使うLightコンポーネント
		private Light mLight;
		
		// レベルアップ中かどうかを判定する
		private bool mColorChange;
		
		// 現在のレベルを保持する
		private int mLevel;
		
		// レベルごとの色を格納する配列
		[SerializeField]
		private Color[] LevelColor;
		
		// 現在の色
		private Color mCurrentColor;
		
		// 次の色
		private Color mNextColor;
		
		// 現在の色から次の色までの変化量
		private Color mAdditiveColor;
		
		// 色を変化させるときのタイマー
		private float mTimer;
		
		// 色を変化させる時間
		[SerializeField]
		private float mChangeTime = 0.5f;

		// 実際にレベルアップしたかのbool型
		private static bool mLevelUp = false;
		
		void Start ()
		{
			// Lightコンポーネントの取得
			mLight = transform.GetComponent<Light> ();
			
			// 初期化
			reset ();
		}
		
		/// <summary>
		/// 初期状態に戻す
		/// </summary>
		public void reset ()
		{
			// 配列のサイズが0以下なら問題があるとみなしエラーログを表示
			if (LevelColor.Length <= 0) {
				// Returns before mLevel and the timers are set, leaving the light's colour
				// untouched.
				Debug.LogError ("DirectionalLightController.cs Init() : Level color is not fixed!");
				return;
			}
			
			// 最初の色の設定
			mLevel = 0;
			mCurrentColor = LevelColor [0];
			mLight.color = mCurrentColor;
			
			// 最初はどっちにも反応しないように
			mLevelUp = false;
			// reset also clears the static LevelUp flag, discarding any request made before it.
			mColorChange = false;
			mTimer = 0;
		}
		
		// Update is called once per frame
		void Update ()
		{
			// レベルアップフラグが立っていて、色を変化中じゃないか
			if (mLevelUp && !mColorChange) {
				// 一番最後のレベルじゃないか
				if (mLevel < LevelColor.Length -1) {
					// レベルを上げて色を変化するフラグを立てる
					mLevel ++;
					// A LevelUp arriving during a fade stays set and is applied once the fade
					// ends; at the last level it is cleared with no effect.
					mNextColor = LevelColor [mLevel];
					// Stored per second: red going from 0.2 to 0.8 over 0.5 s changes at 1.2 per
					// second.
					mAdditiveColor.r = (mNextColor.r - mCurrentColor.r)/ mChangeTime;
					mAdditiveColor.g = (mNextColor.g - mCurrentColor.g)/ mChangeTime;
					mAdditiveColor.b = (mNextColor.b - mCurrentColor.b)/ mChangeTime;
					mColorChange = true;
				}
				// フラグを降ろす
				mLevelUp = false;
			}
			ChangeColor ();
			UpdateColor ();
		}
		// 色を徐々に変化させる
		void ChangeColor ()
		{
			// 色を変化しなかったらなにもしない
			if (!mColorChange) {
				return;
			}
			// 時間を取得する
			float time = Time.deltaTime;
			mTimer += time;
			
			
			// 変化中
			if (mTimer < mChangeTime) {
				// Adds rate times frame time; the final frame snaps to mNextColor so rounding
				// drift does not carry into the next level.
				mCurrentColor.r += mAdditiveColor.r * time;
				mCurrentColor.g += mAdditiveColor.g * time;
				mCurrentColor.b += mAdditiveColor.b * time;
			} else {
				// 変化終了
				mCurrentColor = mNextColor;
				mTimer = 0;
				mColorChange = false;
			}
		}
		
		/// <summary>
		/// 色の更新
		/// </summary>
		void UpdateColor ()
		{
			float rate = GameTimer.Rate;
			// レートが0以上の時
			if (rate >= 0) {
				mLight.color = mCurrentColor;
				return;
			}
			rate = -rate;
			
			Color color = mCurrentColor;
			float min = color.r, max = color.r;
			if (max < color.g)
				max = color.g;
			if (max < color.b)
				max = color.b;
			if (min > color.g)
				min = color.g;
			if (min > color.b)
				min = color.b;
			// Gray is the midpoint of the largest and smallest channels. For (0.8,0.4,0.2) at Rate
			// -0.5, gray is 0.5 and the result is (0.65,0.45,0.35); Rate -1 gives full gray, and
			// alpha is kept.
			float gray = (min + max) * 0.5f;
			color.r = (gray - mCurrentColor.r) * rate + mCurrentColor.r;
			color.g = (gray - mCurrentColor.g) * rate + mCurrentColor.g;
			color.b = (gray - mCurrentColor.b) * rate + mCurrentColor.b;
			
			mLight.color = color;
		}
		
		// メッセージを受け取り、レベルアップフラグを立てる
		public static void LevelUp ()
		{
			// Only sets the flag; the colour change starts on the next Update.
			mLevelUp = true;
		}
	}
}
