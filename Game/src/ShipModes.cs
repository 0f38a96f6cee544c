/*
 * Integer ids for ship types, with a shared static shipMode that starts as SHIP_XWING.
 */
using UnityEngine;

[System.Serializable]
public class ShipModes
{
	public const int SHIP_XWING = 0;
	public const int SHIP_YWING = 1;
	public const int SHIP_FALCON = 2;
	public const int SHIP_DARTH_TIE = 3;
	public const int SHIP_TIE_FIGHTER = 4;
	public const int SHIP_XWING_FALCON = 5;
	public static int shipMode = SHIP_XWING;
}
