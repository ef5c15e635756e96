/*
 * Splits the screen at startup into a left strip for the time slider and the remaining game area,
 * then hands the sizes to the main camera, slider, pause button and score. Screen here is the
 * long/short-side wrapper, so size.x is the long side. Afterwards Update watches the raw
 * UnityEngine.Screen width and calls OptionPauseInterface.changeLayout whenever it changes.
 */
using UnityEngine;

namespace quadelia
{
	/// <summary>
	/// 画面比率を崩さないようにするスクリプト
	/// </summary>
	public class CameraAspectLock : MonoBehaviour {
	    // 実行前とウィンドウサイズが変更されていないかを確認する用
	    private int oldScreenWidth;
	    
		// コンソールで入力された画面の大きさ
		public float	FixWidth = 960f;
		public float	FixHeight = 640f;
		public float 	DefaultSliderWidth = 160f;

		public static float resolutionScale=-1f;

	    // Use this for initialization
	    void Awake () {
	        // 初期化
	        oldScreenWidth = Screen.width;

			// 現在の画像サイズを取得
			Vector2 size = new Vector2 ( Screen.width,Screen.height);

			// 必要な幅を割り出す
			float NeededWidth = DefaultSliderWidth * size.y / FixHeight;

			// ゲーム上で使用する横幅を算出
			float wid = size.x - NeededWidth;
			// On a 1136x640 screen the strip is 160*640/640 = 160 px wide, leaving 976 px, so the
			// rate is 976/1136, about 0.86.
			float Rate_wid = Mathf.Ceil ( wid ) / size.x;

			// MainCameraの位置補正
	        MainCameraPosition component = Camera.main.GetComponent<MainCameraPosition> ();
			// The reference size excludes the slider: 960 - 160 = 800 by 640.
			component.setDefaultGameScreenSize ( new Vector2 ( FixWidth - DefaultSliderWidth , FixHeight ) );
			component.setGameScreenSize ( new Vector2 ( wid, size.y ) );
			component.setWidthRate ( Rate_wid );
			component.adjustCameraSize();
			component.setLeft ();

			// タイムスライダーの位置補正
			TimeSliderPosition timeCmpnt = GameObject.Find ( "TimeSlider" ).GetComponent <TimeSliderPosition>();
			timeCmpnt.adjustPixelSize (FixHeight);
			timeCmpnt.setNeededWidth ( NeededWidth );
			timeCmpnt.setLeft ();

			// ポーズボタンの位置補正
			GameObject.Find ( "PauseButton" ).GetComponent <PauseButton>().adjustPixelSize ( FixHeight );
			GameObject.Find ( "Score" ).GetComponent <ScorePosition>().SliderWidth = NeededWidth;
	    }
	    
	    // Update is called once per frame
		void Update () {
			
		    // 初期化の時とウィンドウサイズが異なる場合、オプションメニューを閉じる(仕様)
		    if ( oldScreenWidth != UnityEngine.Screen.width){
		        OptionPauseInterface.changeLayout ();
		    }
		    // Stored every frame so changeLayout runs once per width change, not on every later
		    // frame.
		    oldScreenWidth = UnityEngine.Screen.width;
		}
	    
	}
}
