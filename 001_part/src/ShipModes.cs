using UnityEngine;

[System.Serializable]
public class ShipModes
{
	public static int SHIP_XWING = 0;
	public static int SHIP_YWING = 1;
	public static int SHIP_FALCON = 2;
	public static int SHIP_DARTH_TIE = 3;
	public static int SHIP_TIE_FIGHTER = 4;
	public static int SHIP_XWING_FALCON = 5;
	/// <summary>
	/// Holds one of the SHIP_ codes above; starts as the X-Wing.
	/// </summary>
	public static int shipMode = SHIP_XWING;
}
