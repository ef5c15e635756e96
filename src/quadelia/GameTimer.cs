/*
 * Converts a signed rate into the game's time scale and passes it on to animation speed and a
 * greyscale shader value. Rates of 0 or above map 0 to 1 onto 1 to MaxTimeScale; negative rates
 * map -1 to 0 onto MinTimeScale to 1. The scale lives in a static field that other classes read
 * through getTimeScale.
 */
using UnityEngine;

namespace quadelia
{
	public class GameTimer : MonoBehaviour
	{
		public static float MaxTimeScale;
		public static float MinTimeScale;


		public float MaxTimeScaleEdit = 2.0f;
		public float MinTimeScaleEdit = 0.5f;

		private static float mTimeScale = 1.0f;

		public static float Rate;

		public Material MonoSpriteMaterialEditor;
		private static Material mMonoSpriteMaterial;
	
		// Use this for initialization
		void Start()
		{
			MaxTimeScale = MaxTimeScaleEdit;
			MinTimeScale = MinTimeScaleEdit;

			// The material is taken from the Inspector only while the static field is still unset,
			// so the first GameTimer to start supplies it.
			if (mMonoSpriteMaterial == null)
			{
				mMonoSpriteMaterial = MonoSpriteMaterialEditor;

				if (mMonoSpriteMaterial != null)
				{
					mMonoSpriteMaterial.SetFloat("_Mono", 1.0f - (Mathf.Min (1, getTimeScale()) - 0.5f) * 2);
				}
			}
		}
	
		// Update is called once per frame
		void Update()
		{
			
		
		}

		public static float getTimeScale()
		{
			return mTimeScale;
		}

		public static void setTimeScale(float rate)
		{
			Rate = rate;
			if (rate >= 0)
			{
				// With MaxTimeScale 2, a rate of 0.5 gives (2 − 1) × 0.5 + 1 = 1.5; with
				// MinTimeScale 0.5 below, a rate of -0.5 gives (1 − 0.5) × -0.5 + 1 = 0.75.
				mTimeScale = ((+MaxTimeScale - 1.0f) * rate) + 1.0f;
			}
			else
			{
				mTimeScale = ((-MinTimeScale + 1.0f) * rate) + 1.0f;
			}

			AnimeSpeedChanger.setSpeed(mTimeScale);

			if (mMonoSpriteMaterial != null)
			{
				// _Mono is 1 at MinTimeScale and 0 at a scale of 1 or more; with MinTimeScale 0.5,
				// a scale of 0.75 gives 1 − 0.25 / 0.5 = 0.5.
				mMonoSpriteMaterial.SetFloat("_Mono", 1.0f - (Mathf.Min (1, getTimeScale()) - MinTimeScale) / (1.0f - MinTimeScale));
			}
		}
	}

}
