/*
 * When Unity calls Start, fills the serialized fields with each level-settings singleton, then
 * logs a few of their values and one level constant to the console.
 */
using UnityEngine;

[System.Serializable]
public class SettingsTest : MonoBehaviour
{
	public TrenchRunLevelSettings trls;
	public ObstacleLevelSettings ols;
	public CannonsLevelSettings cls;
	public DarthVaderChaseLevelSettings dvcls;
	public ExhaustPortLevelSettings epls;
	public DogFightLevelSettings dfls;
	public DogFightArcadeSettings dfas;

	public void  Start (){
		trls = TrenchRunLevelSettings.getInstance();
		ols = ObstacleLevelSettings.getInstance();
		cls = CannonsLevelSettings.getInstance();
		dvcls = DarthVaderChaseLevelSettings.getInstance();
		epls = ExhaustPortLevelSettings.getInstance();
		dfls = DogFightLevelSettings.getInstance();
		dfas = DogFightArcadeSettings.getInstance();
		// Only five of the seven fetched objects are read here; the two dog-fight settings are
		// only held in fields.
		Debug.Log("TRLS: "+trls.rollInDistance+", "+ols.obstacleCount+", "+cls.cannonCount+", "+dvcls.darthPositionSensitivity+", "+epls.exhaustPortBoxColliderSize);
		Debug.Log("GameLevels: "+GameLevels.DOG_FIGHT_ARCADE);
	}
}
