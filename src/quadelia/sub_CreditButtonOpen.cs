/*
 * When this object's collider is clicked, hides the option/pause screen and shows the credit
 * screen, both set in the inspector.
 */
using UnityEngine;

namespace quadelia
{
	public class sub_CreditButtonOpen : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_ObjOptionPauseScreen;		// 閉じるオプション画面
		[SerializeField]
		private GameObject m_ObjCreditScreen;			// 起動するクレジット画面
		
		/// <summary>
		/// クリック時の処理
		/// </summary>
		void OnMouseDown()
		{
			// オプション画面を閉じ、クレジット画面を起動する
			m_ObjOptionPauseScreen.SetActive ( false );
			m_ObjCreditScreen.SetActive ( true );
		}
	}
}
