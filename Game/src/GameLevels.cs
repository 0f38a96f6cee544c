using UnityEngine;

/// <summary>
/// Game level numbers: the two free-flight missions are negative, the trench missions run 0 to
/// 4 in play order, and the arcade modes follow. currentLevel is the level being played.
/// </summary>
[System.Serializable]
public class GameLevels {
	
	public static int ESCAPE = -2;
	public static int DOG_FIGHT = -1;
	public static int CANNONS = 0;
	public static int OBSTACLES = 1;
	public static int HAN_SOLO = 2;
	public static int DARTH_VADER_CHASE = 3;
	public static int EXHAUST_PORT = 4;
	public static int TRENCH_RUN_ARCADE = 5;
	public static int DOG_FIGHT_ARCADE = 6;
	public static int HAN_SOLO_ARCADE = 7;
	
	public static int currentLevel;
}
