/*
 * Toggles pause: pushed either pauses through Pauser and opens the pause screen, or resumes and
 * closes it, and flips mIsPause each time. The button hides its sprite and collider while paused
 * and whenever the game is not in MainGame. On resume it sets mSetAppear, so Update shows it again
 * on the next frame. setLeft and setRight move it onto a marker under the TimeSlider's left or
 * right score board.
 */
using UnityEngine;

namespace quadelia
{
	public class PauseButton : MonoBehaviour
	{
		bool mIsPause = false;
		bool mSetAppear = false;

		void Start ()
		{
			setLeft();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{
			// ポーズ解除時の再出現
			if(mSetAppear)
			{
				GetComponent<SpriteRenderer>().enabled = true;
				collider2D.enabled = true;
				mSetAppear = false;
			}
			// ゲームメイン以外の時は消える
			if(GameManager.getGameState() != GameManager.State.MainGame)
			{
				// Because this runs after the reappear step, outside MainGame the button stays
				// hidden even in a frame where mSetAppear turned it back on.
				GetComponent<SpriteRenderer>().enabled = false;
				collider2D.enabled = false;
			}
		}

		/// <summary>
		/// ポーズボタンが押された時の処理
		/// </summary>
		public void pushed(bool playSE=true)
		{
			// playSE is false when OptionPauseInterface.jumpToNextState toggles the pause
			// silently.
			if(mIsPause)
			{
				// ポーズを解除して、メイン画面に戻る
				Pauser.Resume();
				OptionPauseScreen.ClosePauseScreen(false);
				if(playSE)
				{
					Sound.SE.playSE("ui_touch_cancel_w_f_01");
				}
				mSetAppear = true;
			}
			else
			{
				// ポーズして、ポーズ画面へ
				Pauser.Pause();
				OptionPauseScreen.OpenPauseScreen(false);
				if(playSE)
				{
					Sound.SE.playSE("ui_touch_enter_w_l_01");
				}
				GetComponent<SpriteRenderer>().enabled = false;
				collider2D.enabled = false;	// ポーズ画面ではコライダー無効
			}
			// Flipped after either branch, so mIsPause describes the new mode.
			mIsPause = !mIsPause;
		}

		/// <summary>
		/// OnMouseDown this instance.
		/// </summary>
		public void OnMouseDown()
		{
			pushed();
		}

		/// <summary>
		/// Sets the left.
		/// </summary>
		public void setLeft()
		{
			// Depends on the hierarchy TimeSlider / ScoreBoardL / PauseButtonPosL; setRight uses
			// the R counterparts.
			transform.position = GameObject.Find("TimeSlider").transform.FindChild("ScoreBoardL").FindChild("PauseButtonPosL").position;
		}

		public void adjustPixelSize(float fixHeight)
		{
		}

		/// <summary>
		/// Sets the right.
		/// </summary>
		public void setRight()
		{
			transform.position = GameObject.Find("TimeSlider").transform.FindChild("ScoreBoardR").FindChild("PauseButtonPosR").position;
		}

		public bool getIsPause()
		{
			return mIsPause;
		}
	}

}
