/*
 * On a tap, builds a message holding the current ResultScreen score, logs it, and posts it through
 * TwitterUtility.tweet.
 */
using UnityEngine;

namespace submit
{
//////////////////////////////////////////
// Twitterのボタン
public class TwitterButton : MonoBehaviour
{
	//////////////////////////
	//ボタンをTapしたら動作する関数
	void OnTap ()
	{
		//送信する為の文章
		string write = "無料アプリ「Mist Rain」で"+quadelia.ResultScreen.getScore()+"点獲得しました。\nそこのあなたも遊んでみませんか？\n公式→http://mistrain.example/tsukuren/ #つくれん #MistRain #FENNEFEN";
        Debug.Log(write);

		TwitterUtility.tweet (write);
	}
   
}
}
