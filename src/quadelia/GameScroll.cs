/*
 * Builds an endless scrolling course from wave prefabs. Each frame, once the current wave's BGEnd
 * marker moves left of a viewport x threshold, the next wave is spawned at that marker. Up to
 * three waves stay tracked (current, previous and the one before), and the older two are destroyed
 * once their ends leave the screen. After a set number of waves the level rises, which switches
 * the wave set and notifies the light and mist. Waves are picked at random without repeats, and
 * inactive pooled instances are reused. Children named CameraController0, CameraController1 and so
 * on change the scroll speed and vertical offset as the player passes them.
 */
using UnityEngine;
using System;

namespace quadelia
{
	public class GameScroll : MonoBehaviour
	{
		public GameObject TitleWave;


		/// <summary>
		/// Viewport x runs from 0 to 1 across the screen, so 1.1 spawns just beyond the right edge
		/// and -0.1 removes waves only after they are fully past the left edge.
		/// </summary>
		[Header("生成のビューポートX座標")]
		[SerializeField] private float m_NextBGViewX = 1.1f;
		[Header("破棄のビューポートX座標")]
		[SerializeField] private float m_RemoveBGViewX = -0.1f;

		/// <summary>
		/// Per level, compared against the spawned-wave count in setNextBG; once mLevel reaches
		/// this array's length the level stops rising.
		/// </summary>
		public int[] LevelUpNum;
	

		public GameObject[] TestScrollWaves;
		public GameObject[] ScrollWavesLV0;
		public GameObject[] ScrollWavesLV1;
		public GameObject[] ScrollWavesLV2;
		public GameObject[] ScrollWavesLV3;
		public GameObject[] ScrollWavesLV4;
		public GameObject[] ScrollWavesLV5;
		public GameObject[] ScrollWavesLV6;
		public GameObject[] ScrollWavesLV7;
		public GameObject[] ScrollWavesLV8;
		public GameObject[] ScrollWavesLV9;
		/// <summary>
		/// One row of pooled instances per level. Only the highest filled level (mLevelMax) gets
		/// mMaxLevelPoolNum rows (mLevelMax to mLevelMax+2), so the same wave of that level can be
		/// on screen up to three times at once.
		/// </summary>
		private GameObject[][] mScrollWavesPool;

		private GameObject mPoolObject;

		private const int mLevelNum = 10;
		private const int mMaxLevelPoolNum = 3;
		/// <summary>
		/// Highest level index from 1 to 9 whose wave array is non-empty; the if chain in Start
		/// lets later levels overwrite earlier ones, so gaps are skipped. It stays 0 when only
		/// level 0 has waves.
		/// </summary>
		private int mLevelMax = 0;

		private GameObject mPlayer;


		private Transform mBGEnd;
		private GameObject mBG;

		private Transform mBefBGEnd = null;
		private GameObject mBefBG = null;

		private Transform mBefBefBGEnd = null;
		private GameObject mBefBefBG = null;
			
		/// <summary>
		/// Index N of the next CameraController child to look for inside mCameraControllerWave.
		/// </summary>
		private int mCameraControllerNum = 0;
		private CameraController mCameraController;
		private GameObject mCameraControllerWave;

		private int mWaveCount = 0;
		private int mLevel = 0;

		private int mUsedWaveCount = 0;
		/// <summary>
		/// One bit per wave index that has already been used in the current no-repeat cycle;
		/// mUsedWaveCount holds how many bits are set.
		/// </summary>
		private uint mUsedWave = 0;

		private GameObject mLevelBoard;


		private GameObject[] mCurrentScrollWaves;


		/// <summary>
		/// When true, waves come from TestScrollWaves in fixed order and the pool is bypassed.
		/// </summary>
		private bool mIsUseTestWave;


		// Use this for initialization
		void Start()
		{
			mPlayer = GameObject.Find("Player");
			
			mLevelBoard = Resources.Load("quadelia/Prefabs/LevelBoard") as GameObject;

			mPoolObject = new GameObject("WavePool");

			
			if (ScrollWavesLV1.Length > 0)
				mLevelMax = 1;
			if (ScrollWavesLV2.Length > 0)
				mLevelMax = 2;
			if (ScrollWavesLV3.Length > 0)
				mLevelMax = 3;
			if (ScrollWavesLV4.Length > 0)
				mLevelMax = 4;
			if (ScrollWavesLV5.Length > 0)
				mLevelMax = 5;
			if (ScrollWavesLV6.Length > 0)
				mLevelMax = 6;
			if (ScrollWavesLV7.Length > 0)
				mLevelMax = 7;
			if (ScrollWavesLV8.Length > 0)
				mLevelMax = 8;
			if (ScrollWavesLV9.Length > 0)
				mLevelMax = 9;
			

			reset ();
	
		}
	
		// Update is called once per frame
		void Update()
		{
			// Scrolling is frozen while the screen is in portrait orientation.
			if(Screen.width < Screen.height) return;

			manageCameraController ();
			
			setNextBG ();
			
			removeBeforeBG ();
		}

		private void setNextBG()
		{
			// Spawns the next wave only when the current wave's end marker has moved left of
			// m_NextBGViewX.
			if ( Camera.main.WorldToViewportPoint (mBGEnd.transform.position).x < m_NextBGViewX)
			{
				mWaveCount++;

				GameObject levelBoard = null;
				if (mLevel < LevelUpNum.Length) 
				{
					// With LevelUpNum[0] = 3, spawns 1 to 3 use level 0 and the fourth raises the
					// level and is drawn from the level 1 set. Because the counter is reset to 0
					// on that spawn, each later level gets LevelUpNum[level] + 1 waves.
					if(mWaveCount > LevelUpNum[mLevel])
					{
						mWaveCount = 0;
						mLevel++;

						if (!mIsUseTestWave)
						{
							mUsedWaveCount = 0;
							mUsedWave = 0;
						}

						mCurrentScrollWaves = getScrollWave (mLevel);

						DirectionalLightController.LevelUp ();
						Mist.LevelUp ();


						// The level board is placed at the join between waves and, further down,
						// parented to the new wave so that it scrolls with it.
						levelBoard = Instantiate (mLevelBoard, mBGEnd.transform.position, mLevelBoard.transform.rotation) as GameObject;
						levelBoard.transform.FindChild("LevelFont").GetComponent<LevelHouse>().setLevel(mLevel + 1);	
					}
				}


				mBefBefBG = mBefBG;
				mBefBG = mBG;

				mBefBefBGEnd = mBefBGEnd;
				mBefBGEnd = mBGEnd;

				int wave;
				if(!mIsUseTestWave)
				{
					//-----------------------------------------------
					int rnd = UnityEngine.Random.Range(0, mCurrentScrollWaves.Length - mUsedWaveCount);
					// Picks the rnd-th still-unused wave. For example, with 4 waves and waves 0
					// and 2 used (mUsedWave 0101, count 2), Range(0, 2) plus 1 gives 1 or 2. If
					// rnd is 2, the loop skips wave 0, counts wave 1, skips wave 2 and counts wave
					// 3. It stops with wave at 4, and the decrement below gives 3.
					rnd++;
				
					//1-bit,2-bit,4-bit,8-bit・・・
					wave = 0;
					while(rnd>0)
					{

						if((((1<< wave) & mUsedWave) == 0))
						{
							rnd--;
						}
						wave++;
					}
					wave--;
				
					mUsedWaveCount++;

					//1-bit,2-bit,4-bit,8-bit・・・
					mUsedWave |= (uint)(1 << wave);
				
					// Once every wave in the set has been used, the mask clears, so the next cycle
					// may again pick any wave.
					if (mUsedWaveCount >= mCurrentScrollWaves.Length){
						mUsedWaveCount = 0;
						mUsedWave = 0;
					}
					//-----------------------------------------------
				}
				else
				{
					wave = mUsedWaveCount;
					mUsedWaveCount++;
				
					if (mUsedWaveCount >= mCurrentScrollWaves.Length)
					{
						mUsedWaveCount = 0;
					}
				}

				// Uses an inactive pooled copy if one exists and otherwise instantiates a fresh
				// one. Either way, the wave is placed at the old end marker plus one frame of
				// ScrollSpeed movement.
				GameObject poolWave = getPoolWave(mLevel, wave);
				
				if(poolWave != null)
				{
					poolWave.SetActive(true);
					poolWave.transform.position = mBGEnd.transform.position + BackGroundMiddle.ScrollSpeed * Time.deltaTime;
					mBG = poolWave;				
				}
				else
				{
					mBG = Instantiate(mCurrentScrollWaves[wave], mBGEnd.transform.position + BackGroundMiddle.ScrollSpeed * Time.deltaTime, mCurrentScrollWaves[wave].transform.rotation) as GameObject;
				}

				if(levelBoard != null)
				{
					levelBoard.transform.parent = mBG.transform; 
				}

				mBGEnd = mBG.transform.FindChild("BGEnd");
				
				// This only runs while no wave is being tracked; mCameraControllerNum is 0 in that
				// case, so the search starts at CameraController0 of the new wave.
				if (mCameraControllerWave == null)
				{
					mCameraController = null;
					Transform t = mBG.transform.FindChild("CameraController" + mCameraControllerNum);
					if (t != null)
					{
						mCameraController = t.GetComponent<CameraController>();
						mCameraControllerWave = mBG;
					}
					else
					{
						mCameraControllerWave = null;
					}
				}
				
			}
		}

		/// <summary>
		/// Waves that have passed are destroyed, not deactivated. A pooled instance that scrolls by
		/// therefore leaves a destroyed slot, which compares equal to null; getPoolWave skips that
		/// slot and poolLevel refills it on the next reset.
		/// </summary>
		private void removeBeforeBG()
		{
			if (mBefBG != null) 
			{
				if(Camera.main.WorldToViewportPoint(mBefBGEnd.transform.position).x < m_RemoveBGViewX)
				{
					Destroy (mBefBG);
					mBefBG = null;
					mBefBGEnd = null;
				}
			}
			
			if (mBefBefBG != null) 
			{
				if(Camera.main.WorldToViewportPoint(mBefBefBGEnd.transform.position).x < m_RemoveBGViewX)
				{
					Destroy (mBefBefBG);
					mBefBefBG = null;
					mBefBefBGEnd = null;
				}
			}
		}

		/// <summary>
		/// Fires the tracked controller once the player passes its x (when TriggerX is set) or its
		/// y (when TriggerY is set). It then moves on to the next numbered controller in the same
		/// wave, or on to the newest wave.
		/// </summary>
		private void manageCameraController()
		{
			if (mCameraController != null)
			{
				
				if (( mCameraController.TriggerX && mPlayer.transform.position.x > mCameraController.transform.position.x )
					|| ( mCameraController.TriggerY && mPlayer.transform.position.y > mCameraController.transform.position.y ))
				{
					BackGroundMiddle.setScrollSpeed(mCameraController.ScrollSpeedMiddle);
					
					if (mCameraController.AdjustY)
					{
						// Shifts all three tracked waves by the same amount, so the tracked wave
						// ends up at AdjustYPos while the joins between waves stay aligned.
						float delta = mCameraController.AdjustYPos - mCameraControllerWave.transform.position.y;
						if (mBG != null)
						{
							mBG.transform.position += new Vector3(0, delta, 0);
						}
						if (mBefBG != null)
						{
							mBefBG.transform.position += new Vector3(0, delta, 0);
						}
						if (mBefBefBG != null)
						{
							mBefBefBG.transform.position += new Vector3(0, delta, 0);
						}
					}
					
					mCameraController = null;
					mCameraControllerNum++;
					Transform t = mCameraControllerWave.transform.FindChild("CameraController" + mCameraControllerNum);
					// When the tracked wave has no more controllers, tracking moves to the newest
					// wave if that is a different wave, else it waits for the next wave.
					if (t == null && mBG != mCameraControllerWave)
					{
						//mBG波に入ったら
						mCameraControllerWave = mBG;
						mCameraControllerNum = 0;
						Transform t2 = mBG.transform.FindChild("CameraController" + mCameraControllerNum);
						if (t2 != null)
						{
							mCameraController = t2.GetComponent<CameraController>();
							mCameraControllerWave = mBG;
						}
						else
						{
							mCameraControllerWave = null;
						}
					}
					else if (t != null)
					{
						mCameraController = t.GetComponent<CameraController>();
					}
					else
					{
						// No further controller exists and the tracked wave is the newest one, so
						// tracking stops until setNextBG finds CameraController0 in a later wave.
						mCameraControllerWave = null;
						mCameraControllerNum = 0;
					}
				}
			}
		}



		/// <summary>
		/// Restarts the course with a fresh TitleWave instance as the current wave and sets level
		/// and selection state back to zero. The pool array is allocated only on the first call;
		/// later calls refill its slots.
		/// </summary>
		public void reset()
		{
			mBG = Instantiate(TitleWave) as GameObject;
			mBGEnd = mBG.transform.FindChild ("BGEnd");
			mBefBGEnd = null;
			mBefBG = null;
			mBefBefBGEnd = null;
			mBefBefBG = null;
			mCameraControllerNum = 0;
			mCameraController = null;
			Transform t = mBG.transform.FindChild ("CameraController" + mCameraControllerNum);
			
			if (t != null)
			{
				mCameraController = t.GetComponent<CameraController>();
				mCameraControllerWave = mBG;
			}
			else
			{
				mCameraControllerWave = null;
			}

			mLevel = 0;
			mWaveCount = 0;
			mUsedWaveCount = 0;
			mUsedWave = 0;
			mCurrentScrollWaves = getScrollWave (mLevel);
			if(mScrollWavesPool == null)
			{
				mScrollWavesPool = new GameObject[ mLevelMax + mMaxLevelPoolNum ][];
			}
			
			poolLevel(0, ScrollWavesLV0);
			poolLevel(1, ScrollWavesLV1);
			poolLevel(2, ScrollWavesLV2);
			poolLevel(3, ScrollWavesLV3);
			poolLevel(4, ScrollWavesLV4);
			poolLevel(5, ScrollWavesLV5);
			poolLevel(6, ScrollWavesLV6);
			poolLevel(7, ScrollWavesLV7);
			poolLevel(8, ScrollWavesLV8);
			poolLevel(9, ScrollWavesLV9);

		}
		

		
		/// <summary>
		/// Makes sure each slot for this level holds an inactive instance; a slot that is null or
		/// whose instance is active (in use) gets a new copy. For example, with mLevelMax 3, level
		/// 3 fills rows 3, 4 and 5, while a lower level fills one row. Empty source arrays are
		/// skipped.
		/// </summary>
		private void poolLevel(int level, GameObject[] srcWaves)
		{
			if(srcWaves.Length <= 0) return;
			
			int multiple = 0;
			do
			{
				if(mScrollWavesPool[level+multiple] == null)
				{
					mScrollWavesPool[level+multiple] = new GameObject[srcWaves.Length];
				}
				
				for(int i=0; i<srcWaves.Length; i++)
				{
					if(mScrollWavesPool[level+multiple][i] == null || mScrollWavesPool[level+multiple][i].activeSelf)
					{
						GameObject poolWave = Instantiate(srcWaves[i]) as GameObject;
						mScrollWavesPool[level+multiple][i] = poolWave;
						
						poolWave.SetActive( false );
						poolWave.transform.parent = mPoolObject.transform;
					}
				}
				if(level < mLevelMax) break;
				multiple++;
			}
			while( multiple < mMaxLevelPoolNum );
		}


		/// <summary>
		/// Returns the first inactive copy of wave num at this level, checking the extra rows only
		/// for the top level. A null result makes the caller instantiate the wave.
		/// </summary>
		private GameObject getPoolWave(int level, int num)
		{
			if(mIsUseTestWave) return null;

			int multiple = 0;
			do
			{
				GameObject poolWave = mScrollWavesPool[level+multiple][num];

				if(poolWave != null && !poolWave.activeSelf)
				{
					return poolWave;
				}
				
				if(level < mLevelMax) break;
				multiple++;
			}
			while( multiple < mMaxLevelPoolNum );

			
			return null;
		}
			


		private GameObject[] getScrollWave(int level)
		{
			if(mIsUseTestWave) return TestScrollWaves;
	
			switch (level)
			{
			case 0:
				return ScrollWavesLV0;
			case 1:
				return ScrollWavesLV1;
			case 2:
				return ScrollWavesLV2;
			case 3:
				return ScrollWavesLV3;
			case 4:
				return ScrollWavesLV4;
			case 5:
				return ScrollWavesLV5;
			case 6:
				return ScrollWavesLV6;
			case 7:
				return ScrollWavesLV7;
			case 8:
				return ScrollWavesLV8;
			// Any level of 9 or above uses the level 9 set.
			default:
				return ScrollWavesLV9;
			}
		}

		//レベルを取得
		public int getLevel()
		{
			return mLevel;
		}
	}
}
