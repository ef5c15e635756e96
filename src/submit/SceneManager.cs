/*
 * Static entry point for scene changes. It finds the existing Fade(Clone) object or instantiates
 * the Fade prefab from Resources, caches its Fade component, and forwards the request. The request
 * is forwarded in the same call, before a new Fade's first Update could destroy it.
 */
using UnityEngine;


namespace submit
{
	public static class SceneManager
	{
		static Fade mFade = null;
		
		/// <summary>
		/// シーン遷移
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public static Fade SceneChange( string sceneName )
		{
			checkObject();
			mFade.ChangeFadeScene( sceneName );
			return mFade;
		}
		
		/// <summary>
		/// シーン遷移
		/// </summary>
		/// <param name="asyncOperation">AsyncOperation.</param>
		public static Fade SceneChange( AsyncOperation asyncOperation )
		{
			checkObject();
			mFade.ChangeFadeScene( asyncOperation );
			return mFade;
		}
		
		static void checkObject()
		{
			// Fadeのインスタンス生成.
			if( mFade == null ) {
				// 生成されているかチェック.
				var g = GameObject.Find("Fade(Clone)");
				if( g == null ) {		// 見つからなかったら新規生成.
					g = Object.Instantiate( Resources.Load("submit/Prefabs/Fade") ) as GameObject;
				}
				mFade = g.GetComponentInChildren<Fade>();
			}
		}
	}
}
