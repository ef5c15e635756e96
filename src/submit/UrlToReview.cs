/*
 * Holds fixed texts and the store url for the review popup. GetiOSVersion always returns 10, so
 * PopupWindow always takes the common texts rather than the iOS 6 ones.
 */
using UnityEngine;

namespace submit
{
public class UrlToReview {
	
	// Android
	public static string url = "market://details?id=jp.co.fennefen.android.mistrain";
	
	// 共通
	public static string title = "【つくれん】";
	public static string mes = "どこまで進みましたか？\n感想を書いて\nもらえると嬉しいです。";
	public static string yes = "感想を書く";
	
	// ios6用
	public static string ios6Title = "どこまで進みましたか？\n感想をもらえると嬉しいです。";
	public static string ios6Mes = "";
	public static string ios6Yes = "感想を書く";
	
	// iOSのバージョンを返す
	public static float GetiOSVersion () {
		return 10f;
	}
}
}
