/*
 * Passes Unity's application pause and resume notices to the SoundEnvInterface found at Awake, if
 * one exists.
 */
using UnityEngine;

namespace submit
{
    public class sub_OnAppPause : MonoBehaviour
    {
		private SoundEnvInterface mSoundEnvInterface;
	
        void Awake()
        {
			mSoundEnvInterface = FindObjectOfType <SoundEnvInterface>();
        }

        void OnApplicationPause(bool pauseStatus)
        {
			if (mSoundEnvInterface) {
				mSoundEnvInterface.OnApplicationPauseAdd(pauseStatus);
			}
        }
    }
}
