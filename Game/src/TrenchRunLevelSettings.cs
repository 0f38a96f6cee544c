/*
 * Lazily created singleton for the trench-run level, linked on first creation to the shared
 * XWingSettings instance; later calls return the same object.
 */
using UnityEngine;

[System.Serializable]
public class TrenchRunLevelSettings
{	
	private static TrenchRunLevelSettings _instance = null;
	public int rollInDistance = 1;
	public int levelDistance;
	public float cameraFarPlane;
	public XWingSettings xWingSettings;
	
	public static TrenchRunLevelSettings getInstance()
	{
		
		if(_instance == null){
			_instance = new TrenchRunLevelSettings();
			_instance.xWingSettings = XWingSettings.getInstance();
		}
		
		return _instance;
	}
}
