/*
 * Runs a chain of seven trench sections laid end to end along z, each given a level state by
 * StateManager. createTrench calls init, which clones and scales the sections; it then assigns
 * states and reports to GameEngine. setInitialPositionOfTrenchContainers spaces the sections and
 * announces them. Each doUpdate call checks the craft's z, recycles the section the craft has
 * passed to the far end of the chain, and sends state-change, move and current-section notices to
 * StateManager, LevelManager and SoundEngine; otherwise it scores obstacles the craft has flown
 * past. resetRollinAfterDeath repositions sections and the craft for a respawn, with a
 * three-section layout in front of the exhaust port.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class TrenchManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton, filled lazily by getInstance.
	/// </summary>
	private static TrenchManager instance;
	
	public Camera mainCamera;
	
	public GameObject PlayerXwing;
	
	public GameObject LaserManager;
	
	public StateManager stateManager;
	
	public LevelManager levelManager;
	
	public SoundEngine soundEngine;
	
	public GameObject trenchContainer_0;
	
	public GameObject trenchContainer_1;
	
	public GameObject trenchContainer_2;
	
	public GameObject trenchContainer_3;
	
	/// <summary>
	/// Fields 4 to 6 are overwritten in init with clones of trenchContainer_0, so whatever is
	/// assigned to them in the scene is replaced.
	/// </summary>
	public GameObject trenchContainer_4;
	
	public GameObject trenchContainer_5;
	
	public GameObject trenchContainer_6;
	
	/// <summary>
	/// Respawn section placed by resetRollinAfterDeath; it is not in trenchList, so doUpdate never
	/// recycles it.
	/// </summary>
	public GameObject trenchContainer_deathRollin;
	
	public GameObject trenchContainer_3G;
	
	/// <summary>
	/// Section the craft is flying through; doUpdate moves this to the section ahead once the craft
	/// passes this section's far end.
	/// </summary>
	public TrenchContainer currentTrenchContainer;
	
	public TrenchContainer previousTrenchContainer;
	
	/// <summary>
	/// Section GameObjects ordered from the current section forward; doUpdate moves the head to the
	/// tail on each recycle, so index 1 is the section ahead.
	/// </summary>
	public UnityScript.Lang.Array trenchList;
	
	/// <summary>
	/// TrenchContainer components in creation order; unlike trenchList, this list is never rotated.
	/// </summary>
	public UnityScript.Lang.Array trenchContainerList;
	
	public Transform currentTrenchContainerTransform;
	
	/// <summary>
	/// Length of one section along z. Every section position is a multiple of this value; init
	/// replaces the default of 222 with the configured length.
	/// </summary>
	public float trenchContainerLength;
	
	public Material rightWall_material_3G;
	
	public Material leftWall_material_3G;
	
	private TrenchContainer lastTrenchMoved;
	
	private GameObject nextTrench;
	
	/// <summary>
	/// tc_current and tc_next are the section left and the section entered in the last recycle;
	/// updateContainerAssignments skips both.
	/// </summary>
	private TrenchContainer tc_current;
	
	private TrenchContainer tc_next;
	
	/// <summary>
	/// Single move event reused for every recycle in doUpdate.
	/// </summary>
	private TrenchSectionMoveEvent e;
	
	private Transform xwingTransform;
	
	/// <summary>
	/// Set by resetRollinAfterDeath; it switches doUpdate from recycling to stepping through
	/// epDeathSections.
	/// </summary>
	private bool hasDiedAtExhaustPort;
	
	/// <summary>
	/// Craft z truncated to an int on each doUpdate call, and used for all section-end comparisons.
	/// </summary>
	private int xwingZ;
	
	private ScoreManager sm;
	
	/// <summary>
	/// lowerIsMore and median are copied from the obstacle under test in
	/// checkObstaclesAgainstXwingPosition.
	/// </summary>
	private bool lowerIsMore;
	
	private float median;
	
	static public int epCount;
	
	/// <summary>
	/// Sections pushed by resetRollinAfterDeath in placement order, so index 0 is farthest from the
	/// port and index 2 is adjacent to it.
	/// </summary>
	private UnityScript.Lang.Array epDeathSections;
	
	public TrenchManager ()
	{
		this.trenchList = new UnityScript.Lang.Array();
		this.trenchContainerList = new UnityScript.Lang.Array();
		this.trenchContainerLength = 222;
		this.e = new TrenchSectionMoveEvent();
		this.xwingZ = 0;
		this.epDeathSections = new UnityScript.Lang.Array();
	}
	
	static TrenchManager ()
	{
		TrenchManager.epCount = 1;
	}
	
	/// <summary>
	/// Returns the cached manager and searches the scene with FindObjectOfType when the cache is
	/// empty or its object has been destroyed, since Unity objects test false once destroyed. Logs
	/// an error and returns null when no manager exists.
	/// </summary>
	public static TrenchManager getInstance ()
	{
		if (!TrenchManager.instance)
		{
			TrenchManager.instance = (TrenchManager) UnityEngine.Object.FindObjectOfType(typeof(TrenchManager));
			if (!TrenchManager.instance)
			{
				UnityEngine.Debug.LogError("There needs to be one active TrenchManager script on a GameObject in your scene.");
			}
		}
		return TrenchManager.instance;
	}
	
	/// <summary>
	/// Clones section 0 three times into fields 4 to 6 under the same parent. It then gives every
	/// section and the death roll-in the configured z scale, and caches the craft transform and the
	/// manager singletons. Both doUpdate and the notify helpers depend on these cached references.
	/// </summary>
	public void init ()
	{
		// The clones are made before section 0 is rescaled, so they copy its old scale; the steps
		// below then give them the new z.
		this.trenchContainer_4 = ((GameObject)(UnityEngine.Object.Instantiate(this.trenchContainer_0, this.trenchContainer_0.transform.position, this.trenchContainer_0.transform.rotation)));
		this.trenchContainer_4.name = "trenchContainer_4";
		this.trenchContainer_4.transform.parent = this.trenchContainer_0.transform.parent;
		this.trenchContainer_5 = ((GameObject)(UnityEngine.Object.Instantiate(this.trenchContainer_0, this.trenchContainer_0.transform.position, this.trenchContainer_0.transform.rotation)));
		this.trenchContainer_5.name = "trenchContainer_5";
		this.trenchContainer_5.transform.parent = this.trenchContainer_0.transform.parent;
		this.trenchContainer_6 = ((GameObject)(UnityEngine.Object.Instantiate(this.trenchContainer_0, this.trenchContainer_0.transform.position, this.trenchContainer_0.transform.rotation)));
		this.trenchContainer_6.name = "trenchContainer_6";
		this.trenchContainer_6.transform.parent = this.trenchContainer_0.transform.parent;
		// Only section 0 takes its z scale from the settings; every other section, the roll-in
		// included, copies section 0 so that all sections stay the same length.
		Vector3 localScale = this.trenchContainer_0.transform.localScale;
		localScale.z = TrenchContainerSettings.zScale;
		trenchContainer_0.transform.localScale = localScale;
		// Replaces the constructor default; every position computed later uses this value.
		this.trenchContainerLength = TrenchContainerSettings.trenchContainerLength;
		Vector3 scale1 = this.trenchContainer_1.transform.localScale;
		scale1.z = trenchContainer_0.transform.localScale.z;
		this.trenchContainer_1.transform.localScale = scale1;
		Vector3 scale2 = this.trenchContainer_2.transform.localScale;
		scale2.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_2.transform.localScale = scale2;
		Vector3 scale3 = this.trenchContainer_3.transform.localScale;
		scale3.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_3.transform.localScale = scale3;
		Vector3 scale4 = this.trenchContainer_4.transform.localScale;
		scale4.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_4.transform.localScale = scale4;
		Vector3 scale5 = this.trenchContainer_5.transform.localScale;
		scale5.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_5.transform.localScale = scale5;
		Vector3 scale6 = this.trenchContainer_6.transform.localScale;
		scale6.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_6.transform.localScale = scale6;
		Vector3 deathRollinScale = this.trenchContainer_deathRollin.transform.localScale;
		deathRollinScale.z = this.trenchContainer_0.transform.localScale.z;
		this.trenchContainer_deathRollin.transform.localScale = deathRollinScale;
		// Until this runs, xwingTransform is null and doUpdate returns immediately.
		this.xwingTransform = this.PlayerXwing.transform;
		this.stateManager = StateManager.getInstance();
		this.levelManager = LevelManager.getInstance();
		this.soundEngine = SoundEngine.getInstance();
		this.sm = ScoreManager.getInstance();
	}
	
	/// <summary>
	/// Registers the seven sections and their components in order and clears their states. It
	/// assigns level states only to as many sections as the course needs, then sends all seven
	/// objects to GameEngine.
	/// </summary>
	public void createTrench ()
	{
		init();
		this.trenchList.push(this.trenchContainer_0);
		this.trenchList.push(this.trenchContainer_1);
		this.trenchList.push(this.trenchContainer_2);
		this.trenchList.push(this.trenchContainer_3);
		this.trenchList.push(this.trenchContainer_4);
		this.trenchList.push(this.trenchContainer_5);
		this.trenchList.push(this.trenchContainer_6);
		this.trenchContainerList.Push(this.trenchContainer_0.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_1.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_2.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_3.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_4.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_5.GetComponent("TrenchContainer"));
		this.trenchContainerList.Push(this.trenchContainer_6.GetComponent("TrenchContainer"));
		TrenchContainer trenchContainer;
		// Sets both states to UNASSIGNED; each Update call writes the element back through the
		// UnityScript enumerator.
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.trenchContainerList);
		while (enumerator.MoveNext())
		{
			trenchContainer = (TrenchContainer) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(TrenchContainer));
			trenchContainer.previousState = TrenchContainerSettings.UNASSIGNED;
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trenchContainer);
			trenchContainer.assignedState = TrenchContainerSettings.UNASSIGNED;
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trenchContainer);
		}
		// Sections 0 to 3 are always assigned. Sections 4, 5 and 6 are assigned only when
		// getCourseLength reaches 5, 6 or 7. For example, a length of 5 assigns sections 0 to 4
		// and leaves 5 and 6 UNASSIGNED.
		StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_0.GetComponent("TrenchContainer"));
		StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_1.GetComponent("TrenchContainer"));
		StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_2.GetComponent("TrenchContainer"));
		StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_3.GetComponent("TrenchContainer"));
		if (StateManager.getInstance().getCourseLength() >= 5)
		{
			StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_4.GetComponent("TrenchContainer"));
		}
		if (StateManager.getInstance().getCourseLength() >= 6)
		{
			StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_5.GetComponent("TrenchContainer"));
		}
		if (StateManager.getInstance().getCourseLength() >= 7)
		{
			StateManager.getInstance().assignTrenchContainerLevel((TrenchContainer) trenchContainer_6.GetComponent("TrenchContainer"));
		}
		TrenchCreationCompleteEvent trenchCreationCompleteEvent = new TrenchCreationCompleteEvent();
		trenchCreationCompleteEvent.trenchContainer_0 = this.trenchContainer_0;
		trenchCreationCompleteEvent.trenchContainer_1 = this.trenchContainer_1;
		trenchCreationCompleteEvent.trenchContainer_2 = this.trenchContainer_2;
		trenchCreationCompleteEvent.trenchContainer_3 = this.trenchContainer_3;
		trenchCreationCompleteEvent.trenchContainer_4 = this.trenchContainer_4;
		trenchCreationCompleteEvent.trenchContainer_5 = this.trenchContainer_5;
		trenchCreationCompleteEvent.trenchContainer_6 = this.trenchContainer_6;
		notifiyCreationListeners(trenchCreationCompleteEvent);
	}
	
	/// <summary>
	/// Places section k at z = k × trenchContainerLength while section 0 keeps its existing z; with
	/// a length of 222, section 3 sits at 666. It then sends a move event for each section and
	/// makes section 0 current. createTrench must run first, because this method reads trenchList
	/// and assignedState.
	/// </summary>
	public void setInitialPositionOfTrenchContainers ()
	{
		Vector3 position1 = this.trenchContainer_1.transform.position;
		position1.z = this.trenchContainerLength;
		this.trenchContainer_1.transform.position = position1;
		Vector3 position2 = this.trenchContainer_2.transform.position;
		position2.z = this.trenchContainerLength * 2;
		this.trenchContainer_2.transform.position = position2;
		Vector3 position3 = this.trenchContainer_3.transform.position;
		position3.z = this.trenchContainerLength * 3;
		this.trenchContainer_3.transform.position = position3;
		Vector3 position4 = this.trenchContainer_4.transform.position;
		position4.z = this.trenchContainerLength * 4;
		this.trenchContainer_4.transform.position = position4;
		Vector3 position5 = this.trenchContainer_5.transform.position;
		position5.z = this.trenchContainerLength * 5;
		this.trenchContainer_5.transform.position = position5;
		Vector3 position6 = this.trenchContainer_6.transform.position;
		position6.z = this.trenchContainerLength * 6;
		this.trenchContainer_6.transform.position = position6;
		GameObject trench;
		TrenchContainer trenchContainer;
		TrenchSectionMoveEvent trenchSectionMoveEvent;
		// Each section is announced to LevelManager through handleTrenchSectionMove, in trenchList
		// order.
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.trenchList);
		while (enumerator.MoveNext())
		{
			trench = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			trenchContainer = (TrenchContainer) trench.GetComponent("TrenchContainer");
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trench);
			trenchSectionMoveEvent = new TrenchSectionMoveEvent();
			trenchSectionMoveEvent.trench = trench;
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trench);
			trenchSectionMoveEvent.trenchContainer = trenchContainer;
			notifiyMoveListeners(trenchSectionMoveEvent);
		}
		TrenchContainer trenchContainer2 = (TrenchContainer) trenchContainer_0.GetComponent("TrenchContainer");
		this.currentTrenchContainer = trenchContainer2;
		this.currentTrenchContainerTransform = trenchContainer2.transform;
		// TRENCH_BLANK is passed as the previous state, since no section comes before the first.
		notifiyStateChangeListeners(TrenchContainerSettings.TRENCH_BLANK, trenchContainer2.assignedState);
	}
	
	/// <summary>
	/// Acts only while GameEngine.GAME_STATE equals GAME_STATE_SUB_LEVEL_PAUSE. It reassigns level
	/// states to every section except the two from the last recycle, announces each of those
	/// sections as moved, and logs the states of all seven. Before any recycle, tc_current and
	/// tc_next are null, so every section is reassigned.
	/// </summary>
	public void updateContainerAssignments ()
	{
		if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_SUB_LEVEL_PAUSE)
		{
			return;
		}
		GameObject trench;
		TrenchContainer trenchContainer;
		TrenchSectionMoveEvent trenchSectionMoveEvent;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.trenchList);
		while (enumerator.MoveNext())
		{
			trench = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
			trenchContainer = (TrenchContainer) trench.GetComponent("TrenchContainer");
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trench);
			// The section left and the section entered in the last recycle keep their current
			// states.
			if (trenchContainer != this.tc_next && trenchContainer != this.tc_current)
			{
				this.stateManager.assignTrenchContainerLevel(trenchContainer);
				trenchSectionMoveEvent = new TrenchSectionMoveEvent();
				trenchSectionMoveEvent.trench = trench;
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, trench);
				trenchSectionMoveEvent.trenchContainer = trenchContainer;
				notifiyMoveListeners(trenchSectionMoveEvent);
				UnityEngine.Debug.Log("*********************   UPDATE CONTAINERS WITH: " + trenchContainer.gameObject.name + ", assignedState: " + trenchContainer.assignedState);
			}
		}
		TrenchContainer trenchContainer2;
		System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.trenchContainerList);
		while (enumerator2.MoveNext())
		{
			trenchContainer2 = (TrenchContainer) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator2.Current, typeof(TrenchContainer));
			UnityEngine.Debug.Log("*********************   TRENCH CONTAINERS UPDATED WITH: " + trenchContainer2.gameObject.name + ", assignedState: " + trenchContainer2.assignedState);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, trenchContainer2);
		}
		UnityEngine.Debug.Log("Whats left in the container assignments? " + StateManager.getInstance().getCourseList());
	}
	
	/// <summary>
	/// Compares the craft's z with the current section's far end, which is the section's z plus
	/// trenchContainerLength. Normally a passed section is recycled. After an exhaust-port death,
	/// the method instead counts down StateManager.courseListDistance through epDeathSections. When
	/// no recycle happens, it checks obstacles for scoring.
	/// </summary>
	public void doUpdate ()
	{
		if (this.xwingTransform == null || this.currentTrenchContainerTransform == null)
		{
			return;
		}
		this.xwingZ = (int) this.xwingTransform.position.z;
		// In death mode no section is recycled. Each time the craft passes the end of death
		// section 0 or 1, courseListDistance drops by one and the next death section becomes
		// current. This branch runs only while that distance is positive.
		if (this.hasDiedAtExhaustPort && GameLevels.currentLevel == GameLevels.EXHAUST_PORT && StateManager.courseListDistance > 0)
		{
			Transform transform = this.currentTrenchContainerTransform;
			if (transform == (this.epDeathSections[0] as GameObject).transform)
			{
				if (this.xwingZ >= this.currentTrenchContainerTransform.position.z + this.trenchContainerLength)
				{
					StateManager.courseListDistance--;
					this.currentTrenchContainerTransform = (this.epDeathSections[1] as GameObject).transform;
				}
			}
			else if (transform == (this.epDeathSections[1] as GameObject).transform)
			{
				if (this.xwingZ >= this.currentTrenchContainerTransform.position.z + this.trenchContainerLength)
				{
					StateManager.courseListDistance--;
					this.currentTrenchContainerTransform = (this.epDeathSections[2] as GameObject).transform;
				}
			}
			else if (transform == (this.epDeathSections[2] as GameObject).transform)
			{
				// The last death section has no successor, so every call made with the craft past
				// its end decrements again until courseListDistance reaches 0 and the guard above
				// stops selecting this branch.
				if (this.xwingZ >= this.currentTrenchContainerTransform.position.z + this.trenchContainerLength)
				{
					StateManager.courseListDistance--;
				}
			}
		}
		else
		{
			if (this.currentTrenchContainerTransform)
			{
				// For example, a section at z 444 with length 222 counts as passed once xwingZ
				// reaches 666.
				if (this.xwingZ >= this.currentTrenchContainerTransform.position.z + this.trenchContainerLength)
				{
					UnityEngine.Debug.Log("       ^^^^^^^^^^^^^^^^^^^^ SHOULD MOVE CONTAINER: " + this.currentTrenchContainer.assignedState + ", container: " + this.currentTrenchContainerTransform.gameObject.name);
					// trenchList[0] is the section being left, so index 1 is the section ahead.
					this.nextTrench = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(this.trenchList[1], typeof(GameObject));
					this.tc_current = (TrenchContainer) this.currentTrenchContainer.GetComponent("TrenchContainer");
					this.tc_next = (TrenchContainer) this.nextTrench.GetComponent("TrenchContainer");
					// Listeners hear a state change only when the section ahead has a different
					// state.
					if (this.tc_current.assignedState != this.tc_next.assignedState)
					{
						notifiyStateChangeListeners(this.tc_current.assignedState, this.tc_next.assignedState);
					}
					// Rotates the list: the passed section becomes the tail and the section ahead
					// becomes the head.
					this.trenchList.push(this.trenchList.shift());
					Vector3 movedPosition = this.currentTrenchContainerTransform.position;
					// Moves the passed section forward by the whole chain length. With seven
					// sections of 222, a section at s moves to s + 1554, just past the section at
					// s + 1332.
					movedPosition.z = this.currentTrenchContainerTransform.position.z + this.trenchContainerLength * this.trenchList.length;
					this.currentTrenchContainerTransform.position = movedPosition;
					this.tc_current.isLastInLevel = false;
					// The moved section gets a new level state, and the return value of
					// assignTrenchContainerLevel becomes its isLastInLevel flag.
					this.tc_current.isLastInLevel = this.stateManager.assignTrenchContainerLevel(this.currentTrenchContainer);
					this.e.trench = this.currentTrenchContainer.gameObject;
					this.e.trenchContainer = this.tc_current;
					// The old cannon and obstacle containers belong to the previous placement, so
					// they are cleared before listeners hear about the move.
					this.tc_current.currentCannonContainer = null;
					this.tc_current.currentObstacleContainer = null;
					// Current advances before the notifications, so listeners and the next
					// doUpdate call both see the section ahead as current.
					this.previousTrenchContainer = this.currentTrenchContainer;
					this.currentTrenchContainer = this.tc_next;
					this.currentTrenchContainerTransform = this.tc_next.transform;
					notifiyMoveListeners(this.e);
					notifyCurrentTrenchSectionListeners(this.tc_next);
					// Returning here means no obstacle scoring happens on a call that recycles.
					return;
				}
			}
			if (this.currentTrenchContainer)
			{
				// Obstacle scoring is skipped in the exhaust-port section and on the
				// HAN_SOLO_ARCADE level.
				if (this.currentTrenchContainer.assignedState != TrenchContainerSettings.EXHAUST_PORT_SECTION)
				{
					if (GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE)
					{
						checkObstaclesAgainstXwingPosition();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Scores each obstacle once, on the first call after the craft's z passes it. Being above the
	/// obstacle's median counts as a pass, unless lowerIsMore is set, in which case being below
	/// counts. Cannon sections read currentCannonContainer.obstaclesList, while obstacle and Darth
	/// Vader chase sections read currentObstacleContainer.obstacles. Other states score nothing.
	/// </summary>
	private void checkObstaclesAgainstXwingPosition ()
	{
		if (this.currentTrenchContainer.assignedState == TrenchContainerSettings.CANNON_SECTION)
		{
			if (this.currentTrenchContainer.currentCannonContainer.obstaclesList != null)
			{
				Obstacle obstacle;
				System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.currentTrenchContainer.currentCannonContainer.obstaclesList);
				while (enumerator.MoveNext())
				{
					obstacle = (Obstacle) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(Obstacle));
					if (this.xwingTransform.position.z > obstacle.thisTransform.position.z)
					{
						if (!obstacle.hasBeenCheckedForXwing)
						{
							this.lowerIsMore = obstacle.lowerIsMore;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							this.median = obstacle.median;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							// The obstacle is flagged before scoring, so later calls skip it while
							// the craft keeps flying beyond it.
							obstacle.hasBeenCheckedForXwing = true;
							UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							// For example, with median 10 and lowerIsMore false, y 12 scores true
							// and y 8 scores false. A y exactly equal to the median matches none
							// of the four branches, so it scores nothing, yet the obstacle stays
							// flagged.
							if (this.xwingTransform.position.y > this.median && !this.lowerIsMore)
							{
								this.sm.updateObstaclesScore(true, obstacle.doubleScore);
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							}
							else if (this.xwingTransform.position.y < this.median && this.lowerIsMore)
							{
								this.sm.updateObstaclesScore(true, obstacle.doubleScore);
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							}
							else if (this.xwingTransform.position.y > this.median && this.lowerIsMore)
							{
								this.sm.updateObstaclesScore(false, obstacle.doubleScore);
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							}
							else if (this.xwingTransform.position.y < this.median && !this.lowerIsMore)
							{
								this.sm.updateObstaclesScore(false, obstacle.doubleScore);
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator, obstacle);
							}
						}
					}
				}
			}
		}
		else if (this.currentTrenchContainer.assignedState == TrenchContainerSettings.OBSTACLE_SECTION || this.currentTrenchContainer.assignedState == TrenchContainerSettings.DARTH_VADER_CHASE_SECTION)
		{
			if (this.currentTrenchContainer.currentObstacleContainer != null)
			{
				if (this.currentTrenchContainer.currentObstacleContainer.obstacles != null)
				{
					Obstacle obstacle2;
					// Same once-only above/below test as the cannon branch, applied to the
					// obstacle container's list.
					System.Collections.IEnumerator enumerator2 = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.currentTrenchContainer.currentObstacleContainer.obstacles);
					while (enumerator2.MoveNext())
					{
						obstacle2 = (Obstacle) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator2.Current, typeof(Obstacle));
						if (this.xwingTransform.position.z > obstacle2.thisTransform.position.z)
						{
							if (!obstacle2.hasBeenCheckedForXwing)
							{
								this.lowerIsMore = obstacle2.lowerIsMore;
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								this.median = obstacle2.median;
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								obstacle2.hasBeenCheckedForXwing = true;
								UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								if (this.xwingTransform.position.y > this.median && !this.lowerIsMore)
								{
									this.sm.updateObstaclesScore(true, obstacle2.doubleScore);
									UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								}
								else if (this.xwingTransform.position.y < this.median && this.lowerIsMore)
								{
									this.sm.updateObstaclesScore(true, obstacle2.doubleScore);
									UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								}
								else if (this.xwingTransform.position.y > this.median && this.lowerIsMore)
								{
									this.sm.updateObstaclesScore(false, obstacle2.doubleScore);
									UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								}
								else if (this.xwingTransform.position.y < this.median && !this.lowerIsMore)
								{
									this.sm.updateObstaclesScore(false, obstacle2.doubleScore);
									UnityScript.Lang.UnityRuntimeServices.Update(enumerator2, obstacle2);
								}
							}
						}
					}
				}
			}
		}
	}
	
	private void notifyCurrentTrenchSectionListeners (TrenchContainer tc)
	{
		this.levelManager.handleCurrentTrenchSection(tc);
	}
	
	private void notifiyCreationListeners (TrenchCreationCompleteEvent e)
	{
		GameEngine.getInstance().handleTrenchCreationComplete(e);
	}
	
	private void notifiyMoveListeners (TrenchSectionMoveEvent e)
	{
		UnityEngine.Debug.Log("&&&&&&&&&&&&&&&&&&&&&&  NOTIFY MOVE LISTENERS: trenchContainers assignedState: " + e.trenchContainer.assignedState);
		this.levelManager.handleTrenchSectionMove(e);
	}
	
	/// <summary>
	/// Passes one transition to StateManager, then LevelManager, then SoundEngine.
	/// </summary>
	private void notifiyStateChangeListeners (int current, int next)
	{
		this.stateManager.stateChange(current, next);
		this.levelManager.stateChange(current, next);
		this.soundEngine.stateChange(current, next);
	}
	
	/// <summary>
	/// Prepares a respawn. It places the death roll-in section, resets cannons, obstacles and Darth
	/// obstacles, and puts the craft at x 0, y 0 at the roll-in's z. When the exhaust port is in
	/// play on the EXHAUST_PORT level, it also lines up three chain sections directly before the
	/// port's section and switches doUpdate to death mode.
	/// </summary>
	public void resetRollinAfterDeath ()
	{
		if (ExhaustPortManager.isPortInPlay && GameLevels.currentLevel == GameLevels.EXHAUST_PORT)
		{
			this.hasDiedAtExhaustPort = true;
			Vector3 rollinPosition = this.trenchContainer_deathRollin.transform.position;
			// The roll-in goes four lengths before the port section, ahead of the three sections
			// placed at three, two and one lengths.
			rollinPosition.z = ExhaustPortManager.getInstance().trenchSection.transform.position.z - this.trenchContainerLength * 4;
			this.trenchContainer_deathRollin.transform.position = rollinPosition;
			// num counts down 3, 2, 1. With the port at z 2000 and a length of 222, the sections
			// land at 1334, 1556 and 1778, and the roll-in at 1112.
			int num = 3;
			GameObject gameObject;
			System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.trenchList);
			while (enumerator.MoveNext())
			{
				gameObject = (GameObject) Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator.Current, typeof(GameObject));
				// The port's own section stays in place and is not counted.
				if (gameObject != ExhaustPortManager.getInstance().trenchSection)
				{
					Vector3 sectionPosition = gameObject.transform.position;
					sectionPosition.z = ExhaustPortManager.getInstance().trenchSection.transform.position.z - this.trenchContainerLength * num;
					gameObject.transform.position = sectionPosition;
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, gameObject);
					this.epDeathSections.Push(gameObject);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, gameObject);
					// The first section placed, three lengths from the port, becomes current, so
					// doUpdate starts death mode from it.
					if (num == 3)
					{
						this.previousTrenchContainer = this.currentTrenchContainer;
						this.currentTrenchContainer = (TrenchContainer) gameObject.GetComponent("TrenchContainer");
						UnityScript.Lang.UnityRuntimeServices.Update(enumerator, gameObject);
						this.currentTrenchContainerTransform = this.currentTrenchContainer.transform;
					}
					UnityEngine.Debug.Log("FOUND A CONTAINER TO USE: " + gameObject.name + ", counter: " + num);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, gameObject);
					num = checked(num - 1);
					// Stops after three sections; any remaining sections keep their positions.
					if (num == 0)
					{
						break;
					}
				}
			}
		}
		else
		{
			Vector3 rollinPosition = this.trenchContainer_deathRollin.transform.position;
			// Outside the port case, the roll-in goes one length behind the current section. For
			// example, a current section at 888 puts the roll-in at 666.
			rollinPosition.z = this.currentTrenchContainerTransform.position.z - this.trenchContainerLength;
			this.trenchContainer_deathRollin.transform.position = rollinPosition;
		}
		CannonsManager.getInstance().resetForRollIn();
		ObstaclesManager.getInstance().resetForRollIn();
		DarthObstaclesManager.getInstance().resetForRollIn();
		// Zeroing the whole position clears x and y; only z is then set to the roll-in's z.
		XWingFlightControls.getInstance().gameObject.transform.position = Vector3.zero;
		Vector3 xwingPosition = XWingFlightControls.getInstance().gameObject.transform.position;
		xwingPosition.z = this.trenchContainer_deathRollin.transform.position.z;
		XWingFlightControls.getInstance().gameObject.transform.position = xwingPosition;
	}
	
	public void resetTrench ()
	{
	}
	
	public void Main ()
	{
	}

}
