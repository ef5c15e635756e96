using UnityEngine;

namespace quadelia
{
	public class Fountain : MonoBehaviour
	{
		/* original fountain unit */
		[SerializeField]
		private GameObject Unit;
		
		/* how many units */
		[Range(0, 20)]
		public int
			Length = 5;
		
		/* width of a unit */
		[SerializeField]
		private float Width = 0.2f;
		
		[HideInInspector]
		public float[]
			WaitStart;
		[HideInInspector]
		public float[]
			WaitEnd;
		
		/* cycle of a unit */
		[SerializeField]
		private float Cycle = 2.0f;
		
		private GameObject[]
			mFountainUnit; //array of fountain unit
		// Use this for initialization
		void Start ()
		{
			// WaitStart and WaitEnd need at least Length entries, or this loop goes out of range.
			mFountainUnit = new GameObject[Length];
			for (int i = 0; i < Length; i++) {
				mFountainUnit [i] = Instantiate (Unit) as GameObject;
				// Units are laid out left to right, Width apart, from this object's position.
				mFountainUnit [i].transform.position = transform.position + new Vector3 (Width * i, 0, 0);
				FountainUnit temp = mFountainUnit [i].GetComponent<FountainUnit> ();
				temp.Init (WaitStart [i], WaitEnd [i], Cycle);
				
				/* setting of hierarchy */
				mFountainUnit [i].transform.parent = transform;
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
