/*
 * Holds the chosen difficulty in one static, with four named levels, 0 to 3.
 */
using UnityEngine;
[System.Serializable]
public class DifficultySettings  {
		
	public static int difficulty;
	
	public const int EASY = 0;
	public const int MEDIUM = 1;
	public const int HARD = 2;
	public const int JEDI = 3;

}
