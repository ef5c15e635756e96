/*
 * When this object's collider is clicked, shows the option/pause screen and hides the credit
 * screen, both set in the inspector.
 */
using UnityEngine;

namespace quadelia
{
	public class sub_CreditButtonClose : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_ObjOptionPauseScreen;		// 起動するオプション画面
		[SerializeField]
		private GameObject m_ObjCreditScreen;			// 閉じるクレジット画面

		/// <summary>
		/// クリック時の処理
		/// </summary>
		void OnMouseDown()
		{
			// オプション画面を起動し、クレジット画面を閉じる
			m_ObjOptionPauseScreen.SetActive ( true );
			m_ObjCreditScreen.SetActive ( false );
		}
	}
}
