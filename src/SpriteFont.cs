/*
 * Draws an integer as a row of digit sprites under this object, with one child object per digit
 * built from a prefab loaded from Resources. init loads the prefab once and works out the digit
 * spacing, then setText reuses or instantiates children through setChar and destroys any left
 * over. Update calls setText again every frame with the last number, so a change of alignment or
 * scale in the inspector redraws, while an unchanged state returns early. The sign of the number
 * is dropped.
 */
using UnityEngine;

public class SpriteFont : MonoBehaviour
{
	public int OrderInLayer;
	public float FontWidth = 32;
	public Color FontColor = Color.white;
	public Sprite[] Sprites;
	public Align Alignment;
	public enum Align
	{
		Left, Right, Center
	}

	public string SpriteCharPass = "Prefabs/SpriteChar";

	GameObject mSpriteChar;
	int mCurrentDigit = 1;
	int mCurrentNum;
	Align mCurrentAlignment;
	Vector3 mCurrentScale;

	Vector2 mFontSize = new Vector2(0.03f, 0.04f);

	void Start ()
	{
		init();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init()
	{
		// Returns once the prefab is loaded, so setText can call init freely.
		if(mSpriteChar)
		{
			return;
		}
		mSpriteChar = Resources.Load(SpriteCharPass) as GameObject;

		if(mSpriteChar == null)
		{
			Debug.Log("SpriteFont: No SpriteChar!");
			return;
		}

		// Dividing by the scale here cancels the scale factor applied again in setChar, so the
		// local spacing is FontWidth*0.01, for example 0.32 for FontWidth 32.
		mFontSize = new Vector2(FontWidth / transform.localScale.x * 0.01f,
		                        FontWidth / transform.localScale.y * 0.01f);
		mCurrentScale = transform.localScale;

		// Initial content: 12345 padded to 8 digits shows as 00012345.
		setText(12345, 8);
	}

	void Update ()
	{
		setText(mCurrentNum, mCurrentDigit);
	}

	/// <summary>
	/// SetText a specified num and digit.
	/// </summary>
	public void setText(int num, int digit)
	{
		if(mSpriteChar == null) init();
		if(mSpriteChar == null) return;

		// Nothing is rebuilt unless the number, digit count, alignment or scale differs from the
		// last drawn state.
		if(mCurrentNum == num && mCurrentDigit == digit &&
		   mCurrentAlignment == Alignment && mCurrentScale == transform.localScale)
		{
			return;
		}
		mFontSize = new Vector2(FontWidth / transform.localScale.x * 0.01f,
		                                  FontWidth / transform.localScale.y * 0.01f);
		mCurrentScale = transform.localScale;
		mCurrentNum = num;
		mCurrentDigit = digit;
		mCurrentAlignment = Alignment;

		int tmp = Mathf.Abs(num);

		int i=0;
		// Digits come out least significant first; child i holds column digit-i-1. For 42 with
		// digit 4: i=0 gives 2 in column 3, i=1 gives 4 in column 2, and i=2,3 give zeros, so it
		// reads 0042. Higher digits are cut off, so 12345 with digit 3 shows 345.
		for(;i < digit; i++)
		{

			int j = tmp%10;
			tmp/= 10;
			setChar(0, digit-i-1, digit, j, i);
		}
		// Removes children left from an earlier, longer number.
		for(; i < transform.childCount; i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// SetText a specified num.
	/// </summary>
	public void setText(int num)
	{
		// The width follows the number itself, so no leading zeros are drawn.
		setText(num, countDigit(num));
	}

	/// <summary>
	/// Chars a specified row, column and num.
	/// </summary>
	void setChar(int row, int column, int digit, int num, int i)
	{
		// Child i is reused when it exists; otherwise a new child is made from the prefab and
		// parented here at unit scale.
		GameObject ch = null;
		if(i < transform.childCount)
		{
			ch = transform.GetChild(i).gameObject;
		}
		else
		{
			// Resourceはhideflag｛not editable in the Editor}でInstantiateされてしまう
			// つまり、Resource｛そのまま｝を使っているとhideflagが立ってしまう
			ch = GameObject.Instantiate(mSpriteChar) as GameObject;
			ch.transform.parent = transform;
			ch.transform.localScale = new Vector3(1, 1, 1);
		}
		// With spacing s and digit 4, Left puts columns at 0,s,2s,3s; Right at -4s..-s, ending
		// just left of the origin; Center at -2s,-s,0,s.
		switch(Alignment)
		{
		case Align.Left:
			ch.transform.localPosition = new Vector3(column*transform.localScale.x*mFontSize.x, -row*transform.localScale.y*mFontSize.y, 0f); 
			break;
		case Align.Right:
			ch.transform.localPosition = new Vector3(-(digit-  column)*transform.localScale.x*mFontSize.x, -row*transform.localScale.y*mFontSize.y, 0f); 
			break;
		case Align.Center:
			ch.transform.localPosition = new Vector3(-(0.5f*digit-  column)*transform.localScale.x*mFontSize.x, -row*transform.localScale.y*mFontSize.y, 0f); 
			break;
		default:
			Debug.Log("SpriteFont: Invalid Alignment");
			break;
		}
		// Sprites is indexed by the digit value, so it needs entries 0 to 9 in order.
		ch.GetComponent<SpriteChar>().setChar(Sprites[num], FontColor, OrderInLayer);
	}

	/// <summary>
	/// Counts the digit.
	/// </summary>
	int countDigit(int i)
	{
		// The loop body runs at least once, so 0 counts as 1 digit; 1000 gives 4.
		int j = 0;
		i = Mathf.Abs(i);
		while(true)
		{
			i/= 10;
			j++;
			if(i <= 0)
			{
				return j;
			}
		}
	}

}
