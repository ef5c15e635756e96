/*
 * Counts Update calls per second and writes the count to the attached TextMesh; Start hides the
 * object until something reactivates it.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	private TextMesh	mTextMesh;
	private float		mTimer;
	private int			mCounter;
	
	void Start () {
		mTextMesh = GetComponent<TextMesh>();
		gameObject.SetActive(false);
	}
	
	void Update () {
		//Debug
		mTimer += Time.deltaTime;
		if(mTimer >= 1.0f)
		{
			// Subtracting one second keeps the overshoot, so 1.02 s leaves 0.02 s toward the next
			// count.
			mTimer -= 1;
			mTextMesh.text = mCounter.ToString();
			mCounter = 0;
		}
		mCounter ++;
	}
}
