using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs. The highest mission is on PlayNow's scale: -1 when
/// nothing is complete, 0 when escape is complete, 1 for the dog fight and so on up to 6 for the
/// exhaust port. Arcade sub-levels count from 1. The starting-level keys are the ones read when a
/// game starts or is replayed.
/// </summary>
[System.Serializable]
public class DataManager {
	
	private static string HIGHEST_MISSION = "highestMissionLevelComplete";
	private static string HIGHEST_TRENCH_RUN = "highestTrenchRunArcadeSubLevel";
	private static string HIGHEST_DOG_FIGHT = "highestDogFightArcadeSubLevel";
	private static string HIGHEST_HAN_SOLO = "highestHanSoloArcadeSubLevel";
	
	private static string STARTING_LEVEL = "startingLevel";
	private static string STARTING_TRENCH_RUN = "startingTrenchRunArcadeSubLevel";
	private static string STARTING_DOG_FIGHT = "startingDogFightArcadeSubLevel";
	private static string STARTING_HAN_SOLO = "startingHanSoloArcadeSubLevel";
	
	/// <summary>
	/// Writes the first-run values of the keys that are not stored yet; stored progress is kept.
	/// </summary>
	public static void initialize() {
		setDefault(HIGHEST_MISSION, -1);
		setDefault(HIGHEST_TRENCH_RUN, 1);
		setDefault(HIGHEST_DOG_FIGHT, 1);
		setDefault(HIGHEST_HAN_SOLO, 1);
		setDefault(STARTING_LEVEL, GameLevels.ESCAPE);
		setDefault(STARTING_TRENCH_RUN, 1);
		setDefault(STARTING_DOG_FIGHT, 1);
		setDefault(STARTING_HAN_SOLO, 1);
	}
	
	private static void setDefault(string key, int value) {
		if(!PlayerPrefs.HasKey(key))
			PlayerPrefs.SetInt(key, value);
	}
	
	public static int getHighestMissionlevelComplete() {
		return PlayerPrefs.GetInt(HIGHEST_MISSION, -1);
	}
	
	/// <summary>
	/// Takes a GameLevels mission value; escape (-2) becomes 0 on PlayNow's scale. A mission played
	/// again never lowers the value.
	/// </summary>
	public static void updateMissionlevelComplete(int level) {
		int complete = level - GameLevels.ESCAPE;
		if(complete > getHighestMissionlevelComplete())
			PlayerPrefs.SetInt(HIGHEST_MISSION, complete);
	}
	
	public static int getHighestTrenchRunSubLevel() {
		return PlayerPrefs.GetInt(HIGHEST_TRENCH_RUN, 1);
	}
	
	public static int getHighestDogFightSubLevel() {
		return PlayerPrefs.GetInt(HIGHEST_DOG_FIGHT, 1);
	}
	
	public static int getHighestHanSoloSubLevel() {
		return PlayerPrefs.GetInt(HIGHEST_HAN_SOLO, 1);
	}
	
	public static void updateHighestTrenchRunSubLevel(int level) {
		if(level > getHighestTrenchRunSubLevel())
			PlayerPrefs.SetInt(HIGHEST_TRENCH_RUN, level);
	}
	
	public static void updateHighestDogFightSubLevel(int level) {
		if(level > getHighestDogFightSubLevel())
			PlayerPrefs.SetInt(HIGHEST_DOG_FIGHT, level);
	}
	
	public static void updateHighestHanSoloSubLevel(int level) {
		if(level > getHighestHanSoloSubLevel())
			PlayerPrefs.SetInt(HIGHEST_HAN_SOLO, level);
	}
	
	/// <summary>
	/// The score saved for a mission (by GameLevels value) or an arcade sub-level.
	/// </summary>
	public static void setMissionScore(int level, int score) {
		PlayerPrefs.SetInt("missionScore" + level, score);
	}
	
	public static void setTRAScore(int level, int score) {
		PlayerPrefs.SetInt("trenchRunArcadeScore" + level, score);
	}
	
	public static void setDFAScore(int level, int score) {
		PlayerPrefs.SetInt("dogFightArcadeScore" + level, score);
	}
	
	public static void setHSAScore(int level, int score) {
		PlayerPrefs.SetInt("hanSoloArcadeScore" + level, score);
	}
	
	public static void setStartingLevel(int level) {
		PlayerPrefs.SetInt(STARTING_LEVEL, level);
	}
	
	public static void setStartingTrenchRunArcadeSubLevel(int level) {
		PlayerPrefs.SetInt(STARTING_TRENCH_RUN, level);
	}
	
	public static void setstartingDogFightArcadeSubLevel(int level) {
		PlayerPrefs.SetInt(STARTING_DOG_FIGHT, level);
	}
	
	public static void setStartingHanSoloArcadeSubLevel(int level) {
		PlayerPrefs.SetInt(STARTING_HAN_SOLO, level);
	}
}
