/*
 * Sets the cutoff of every AudioLowPassFilter in the scene from GameTimer.Rate, muffling sound
 * more as the rate falls below -(1 - MaxCutRange) and restoring MaxFrequency otherwise.
 */
using UnityEngine;

namespace quadelia
{
	public class AudioFilter : MonoBehaviour {
		
		AudioLowPassFilter[] mlAudioLowPassFilter;

		public float MaxFrequency = 22000f;			// デフォルトのカットオフ周波数
		public float MinFrequency = 10f;			// 最もカットした時のカットオフ周波数
		public float MaxCutRange = 0.8f;			// カットが効き始めるレートの範囲
		/// <summary>
		/// 準備します。
		/// </summary>
		void Start () {
			
			// Filters are collected once here, so filters created later are never adjusted.
			mlAudioLowPassFilter = Object.FindObjectsOfType<AudioLowPassFilter>();
			for(int i = 0; i < mlAudioLowPassFilter.Length; i ++){
				mlAudioLowPassFilter[i].cutoffFrequency = MaxFrequency;
			}
		}
		
		// Update is called once per frame
		void Update () {
			float timer = Mathf.Abs (GameTimer.Rate );
			if (GameTimer.Rate < 0f && GameTimer.Rate < -(1 - MaxCutRange)) {
				// With the defaults, Rate -0.6 gives (0.6-0.2)/0.8 = 0.5, squared 0.25, so 22000 -
				// 21990*0.25 = 16502.5 Hz; Rate -1 reaches 10 Hz.
				float frq = (timer - ( 1 - MaxCutRange ) ) / MaxCutRange;
				frq *= frq;
				frq = MaxFrequency - ( MaxFrequency - MinFrequency ) * frq;
				for(int i = 0; i < mlAudioLowPassFilter.Length; i ++){
					mlAudioLowPassFilter[i].cutoffFrequency = frq;
				}
			} else {
				for(int i = 0; i < mlAudioLowPassFilter.Length; i ++){
					mlAudioLowPassFilter[i].cutoffFrequency = MaxFrequency;
				}
			}
		}
	}
}
