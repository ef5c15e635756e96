/*
 * Lets the player edit a name up to six letters, digits or spaces through the on-screen keyboard,
 * and stores it in PlayerPrefs. A tap opens the keyboard and disables other buttons. When the
 * keyboard closes, the text is filtered and truncated, falls back to "Player" if no letter or
 * digit is left, then is shown, saved, and the buttons are re-enabled. The name is static, so
 * every instance and loadName/saveName share it.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace quadelia
{
    public class InputPlayerName : BaseInterface
    {
        private const int MAX_LENGTH = 6;

        private const string mDefaultName = "Player";
        /// <summary>
        /// Static, so the name survives scene changes and is shared by all instances.
        /// </summary>
        private static string mName = mDefaultName;
        public static string getName() { return mName; }

        /// <summary>
        /// Non-null only while a keyboard opened by this object is pending.
        /// </summary>
        TouchScreenKeyboard mKeyboard = null;

        // Use this for initialization
        protected override void Start()
        {
            mKeyboard = null;

            GetComponent<TextMesh>().text = mName;
        }

        // Update is called once per frame
        void Update()
        {
            //押された
            if (mIsTouch)
            {
                // Opens the keyboard once per tap; mIsTouch is cleared at the end of this frame.
                OnMouseDown();
            }

            //入力終わり時の処理
            if (mKeyboard != null && !mKeyboard.active)
            {
                //全角から半角への変換用htmlencodeがなかったんで・・・
                string changeString = replaceName(mKeyboard.text);

                //最大長の制限
                if (changeString.Length > MAX_LENGTH)
                {
                    // The validity check runs on this filtered, truncated copy.
                    changeString = changeString.Remove(MAX_LENGTH);
                }

                //何も打ち込まないときまでスペースを作れないようにする
                if (Regex.Replace(changeString, "[^0-9a-zA-Z]", string.Empty) != string.Empty)
                {
                    // The raw text is taken here and cleaned again below. For example, "ab!cdefgh"
                    // becomes "abcdefgh" and then "abcdef", while input with no letter or digit,
                    // such as "  ", falls back to the default.
                    mName = mKeyboard.text;
                }
                else
                {
                    mName = mDefaultName;
                }

                //英数字と半角スペース以外を除去
                mName = replaceName(mName);

                //最大長の制限
                if (mName.Length > MAX_LENGTH)
                {
                    // Cuts the string down to MAX_LENGTH characters. For example, "abcdefgh"
                    // becomes "abcdef".
                    mName = mName.Remove(MAX_LENGTH);
                }

                // Clearing the keyboard stops this block from running again and lets the next tap
                // open a fresh keyboard.
                mKeyboard = null;

                //テキストの更新
                GetComponent<TextMesh>().text = mName;

                //ボタンを押せるように
                OptionPauseInterface.setEnableButtons(true);

                //プレイヤー名を記憶
                saveName();
            }

            // Consumes the tap so it is acted on for one frame only.
            mIsTouch = false;
        }
        protected override void OnMouseDown()
        {
            //ボタンを押せないように
            OptionPauseInterface.setEnableButtons(false);

            // Keeps to one keyboard at a time; repeated taps while it is open do not reopen it.
            if (mKeyboard == null)
            {
                // Pre-filled with the current name.
                mKeyboard = TouchScreenKeyboard.Open(mName, TouchScreenKeyboardType.EmailAddress);
            }
        }

        //ゲーム開始時にこれを呼んで記憶しているプレイヤー名を呼んでもらう
        public static void loadName()
        {
            // The current name is the fallback when nothing is stored under the key.
            mName = PlayerPrefs.GetString("quadelia:PlayerName:", mName);
            mName = replaceName(mName);
        }

        //プレイヤーの入力した名前を保存
        public static void saveName()
        {
            //念のため
            mName = replaceName(mName);
            // Uses the same key loadName reads back.
            PlayerPrefs.SetString("quadelia:PlayerName:", mName);
        }

        //英数字と半角スペース以外を除去
        private static string replaceName(string name)
        {
            // Keeps only ASCII letters, digits and the half-width space.
            return Regex.Replace(name, "[^0-9a-zA-Z ]", string.Empty);
        }

    }
}
