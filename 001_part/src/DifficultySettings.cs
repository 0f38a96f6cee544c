using UnityEngine;
[System.Serializable]
public class DifficultySettings  {
		
	public static int difficulty;
	
	public static int EASY = 0;
	public static int MEDIUM = 1;
	public static int HARD = 2;
	public static int JEDI = 3;

}
