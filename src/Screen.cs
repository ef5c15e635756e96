/*
 * Wraps UnityEngine.Screen so width is the long side and height the short side; equal sides give
 * the same value from both properties.
 */
using UnityEngine;

/// <summary>
/// 画面の向きに関係なく、長い辺を幅、短い辺を高さとして返す
/// </summary>
public class Screen {
	
	// 長い方の辺
	public static int width {
		get {
			int w = UnityEngine.Screen.width;
			int h = UnityEngine.Screen.height;
			if ( w > h ){
				return w;
			}
			return h;
		}
	}
	
	// 短い方の辺
	public static int height {
		get {
			int w = UnityEngine.Screen.width;
			int h = UnityEngine.Screen.height;
			if ( w > h ){
				return h;
			}
			return w;
		}
	}
}
