/*
 * Keeps a ten-entry local high-score table for each difficulty in PlayerPrefs. Start must run
 * first because it creates the per-difficulty lists. The getters call loadLocalRanking, which
 * reads PlayerPrefs only once unless reloadLocalRanking is called directly; missing keys fall back
 * to the Inspector defaults. addLocalRanking inserts a RankData, sorts with RankData.CompareTo,
 * trims back to ten and rewrites every entry of every difficulty.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;



public class ScoreManager : MonoBehaviour 
{
	// Rank counts
	public const int MAX_RANK_NUM = 10;

	// The key of "PlayerPrefs"
	public const string mPlayerPrefKey = "quadelia:";
	
	// Ranking data
	private ArrayList[] mLocalRanking;
	
	// Global ranking data
	private ArrayList mGlobalRankingCells;
	private ArrayList mGlobalRankingNum;
	private ArrayList mGlobalRankingNames;
	private ArrayList mGlobalRankingScores;
	
	
	// Global ranking data for local ranking
	private ArrayList mLocalRnkingCellParts;
	
	// Flag of Loading local ranking
	private bool mIsLoadedRanking;
	

	
	/// <summary>
	/// Defaults for rank slots that have no saved data; reloading reads index 0 to 9, so each array
	/// needs ten entries.
	/// </summary>
	public int[] InitRankScoreEasy = new int[MAX_RANK_NUM];
	public string[] InitRankNameEasy = new string[MAX_RANK_NUM];
	
	// Use this for initialization
	void Start () 
	{
		// MAX is the count sentinel, so this makes one list per real difficulty.
		mLocalRanking = new ArrayList[(int)DifficultyType.MAX];
		for (int i = 0; i < mLocalRanking.Length; ++i)
		{
			mLocalRanking[i] = new ArrayList();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{

	}
	
	#region local ranking method
	public void reloadLocalRanking()
	{
		for (int j = 0; j < mLocalRanking.Length; ++j)
		{
			mLocalRanking[j].Clear();
			

			for (int i = 0; i < MAX_RANK_NUM; ++i)
			{
				// Names fall back to the EASY defaults for every difficulty.
				String name = PlayerPrefs.GetString(getNameKey((DifficultyType)j, i), InitRankNameEasy[i]);
				
				int score = 0;
				switch (j)
				{
				case (int)DifficultyType.EASY:
					score = PlayerPrefs.GetInt(getScoreKey((DifficultyType)j, i), InitRankScoreEasy[i]);
					break;
				default:
					score = PlayerPrefs.GetInt(getScoreKey((DifficultyType)j, i), i);
					break;
				};


				// Default date is current date
				String date = PlayerPrefs.GetString(getDateKey((DifficultyType)j, i), DateTime.Now.ToString("u"));
				RankData rankData = new RankData(name, score, date);
				
				mLocalRanking[j].Add(rankData);
			}
		}
		
		mIsLoadedRanking = true;
	}
	
	public void loadLocalRanking()
	{
		if (!mIsLoadedRanking)
			reloadLocalRanking();
	}
	
	public void saveLocalRanking()
	{
		Debug.Log("Save local ranking");
		
		// Expects every list to hold ten entries, which holds after reloadLocalRanking.
		for (int j = 0; j < mLocalRanking.Length; ++j)
		{
			for (int i = 0; i < MAX_RANK_NUM; ++i)
			{
				RankData rankData = mLocalRanking[j][i] as RankData;
				
				PlayerPrefs.SetString(getNameKey((DifficultyType)j, i), rankData.Name);
				PlayerPrefs.SetInt(getScoreKey((DifficultyType)j, i), rankData.Score);
				PlayerPrefs.SetString(getDateKey((DifficultyType)j, i), rankData.Date);
			}
		}
	}
	
	
	private String getNameKey(DifficultyType rankMode, int id)
	{
		// Keys look like "quadelia:EASY:name3", using the enum name, so renaming an enum value
		// orphans saved data.
		return (mPlayerPrefKey + rankMode + ":name" + id);
	}
	
	private String getScoreKey(DifficultyType rankMode, int id)
	{
		return (mPlayerPrefKey + rankMode + ":score" + id);
	}
	
	private String getDateKey(DifficultyType rankMode, int id)
	{
		return (mPlayerPrefKey + rankMode + ":date" + id);
	}
	
	
	public ArrayList getRanking(DifficultyType rankMode)
	{
		return mLocalRanking[(int)rankMode];
	}
	
	public void addLocalRanking(String playerName, DifficultyType rankMode, int score)
	{
		// Load RankData before add a new one

		loadLocalRanking();
		
		RankData rankData = new RankData(playerName, score, DateTime.Now.ToString("u"));
		mLocalRanking[(int)rankMode].Add(rankData);
		// Sort
		mLocalRanking[(int)rankMode].Sort();

		// Remove unpossible RankData
		while (mLocalRanking[(int)rankMode].Count > MAX_RANK_NUM)
		{
			mLocalRanking[(int)rankMode].RemoveAt(mLocalRanking[(int)rankMode].Count - 1);
		}
		
		// Save data
		saveLocalRanking();
	}
	
	public int getLocalBestScore(DifficultyType rankMode)
	{
		return getLocalScore(rankMode, 0);
	}
	
	public int getLocalScore(DifficultyType rankMode, int rank)
	{
		loadLocalRanking();
		
		if (rank >= MAX_RANK_NUM)
		{
			Debug.Log("ScoreManager: rank number over");
			return -1;
		}
		
		return ((RankData)mLocalRanking[(int)rankMode][rank]).Score;
	}
	
	public string getLocalName(DifficultyType rankMode, int rank)
	{
		loadLocalRanking();
		
		if (rank >= MAX_RANK_NUM)
		{
			Debug.Log("ScoreManager: rank number over");
			return "Eroor";
		}
		
		return ((RankData)mLocalRanking[(int)rankMode][rank]).Name;
	}
	#endregion
	
	public class RankData : IComparable
	{
		public RankData()
		{
			Name = "__test";
			Score = -1;
		}
		
		public RankData( string name, int score, string date)
		{
			Name = name;
			Score = score;
			// Dateformat "1970-01-01 12:01:01Z". Should convert to "1970/01/01 12:01:01"
			date = date.Replace('-' , '/');
			date = date.Replace('Z', ' ');
			Date = date;
		}
		
		// Score
		public int Score
		{
			get;
			set;
		}
		
		// Name
		public string Name
		{
			get;
			set;
		}
		
		public string Date
		{
			get;
			set;
		}
		
		/// <summary>
		/// Both comparisons are negated so that an ascending Sort yields descending scores and
		/// newest dates.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			
			RankData otherTemp = obj as RankData;
			if (otherTemp != null)
			{
				// To check sum of score frist.
				if (Score.CompareTo(otherTemp.Score) != 0)
					return -Score.CompareTo(otherTemp.Score);
				
				// With same score, to check latest. (latest date first.)
				else
					return -Date.CompareTo(otherTemp.Date);

			}
			else
				throw new ArgumentException("Object is not a [RakData]");
		}
		
	}
	public enum DifficultyType
	{
		EASY = 0,
		MAX
	}
}
