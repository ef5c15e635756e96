/*
 * Each frame, silences the sound effect named after this object while paused and restores its
 * volume otherwise. A copy whose direct parent also has one removes itself.
 */
using UnityEngine;

namespace submit
{
    public class MuteSEOnPause : MonoBehaviour
    {
        void Start()
        {
            if (transform.parent != null && transform.parent.GetComponent<MuteSEOnPause>() != null)
            {
                Destroy(this);
                return;
            }
        }

        void Update()
        {
            if (quadelia.Pauser.isPause())
            {
                Sound.SE.setVolume(name, 0f);
            }
            else
            {
                Sound.SE.initVolume(name);
            }
        }
    }
}
