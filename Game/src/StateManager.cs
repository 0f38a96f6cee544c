/*
 * Builds the ordered queue of trench section types for a run and passes section changes on to
 * other managers. createCourse picks the arcade or mission builder for GameLevels.currentLevel.
 * Both builders fill courseList with TrenchContainerSettings values, sized by setRollInCount and
 * by per-level distances from SettingsManager. Trench containers then take entries one at a time
 * through assignTrenchContainerLevel, which shortens both the queue and the shared static
 * courseListDistance. stateChange records each new section, rebuilds the arcade queue when a
 * sublevel ends, and then calls notifyLevelChangeListeners, which uses manager references that
 * init stores.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[System.Serializable]
public class StateManager : MonoBehaviour
{
	/// <summary>
	/// Cached scene instance; it stays null until getInstance finds an active StateManager.
	/// </summary>
	private static StateManager instance = null;
	/// <summary>
	/// Static, so it is shared across scenes; init resets it to false and sets it to true only on
	/// EXHAUST_PORT.
	/// </summary>
	public static  bool isFinalLevel = false;
	/// <summary>
	/// Sections left to travel as shown to other code; the course builders set it and
	/// assignTrenchContainerLevel counts it down to no lower than zero.
	/// </summary>
	public static  int courseListDistance = 0;
	public int currentState;
	private CannonsManager cm;
	private ObstaclesManager om;
	private DarthVaderManager dvm;
	private DarthObstaclesManager dom;
	private ExhaustPortManager epm;
	private XWingFlightControls xfc;
	private TrenchRunArcadeSettings tras;
	private UIManager uim;
	private int currentLevelTimeCount = 0;
	private int checkTime = 0;
	private string previousLevel;
	/// <summary>
	/// Queue of TrenchContainerSettings values that is read from the front; each builder replaces
	/// it with a new Array rather than appending to the old one.
	/// </summary>
	private Array courseList = new Array();
	/// <summary>
	/// Queue length when the course was built; it does not shrink as entries are taken.
	/// </summary>
	private int courseLength = 0;
	/// <summary>
	/// Number of blank sections used as run-in padding; setRollInCount sets it before each course
	/// is built.
	/// </summary>
	private int rollInCount = 0;
	/// <summary>
	/// Blanks placed after each mission-complete marker; only the difficulty branch of
	/// setRollInCount sets it, so arcade levels keep whatever value it already had.
	/// </summary>
	private int missionLevelNotificationCount = 0;
	private bool courseIsBlanks = false;
	/// <summary>
	/// If no instance is cached, this searches the scene. If that finds nothing, it logs an error
	/// and returns null, and the next call searches again.
	/// </summary>
	public static  StateManager getInstance()
	{
		if (!instance)
		{
			instance = (StateManager)UnityEngine.Object.FindObjectOfType(typeof(StateManager));
			if (!instance)
			{
				Debug.LogError("There needs to be one active StateManager script on a GameObject in your scene.");
			}
		}
		return instance;
	}

	public void  init()
	{
		StateManager.isFinalLevel = false;
		// The state is reset to blank before any early return, so every level starts in the blank
		// section.
		setCurrentState(TrenchContainerSettings.TRENCH_BLANK);
		// These three levels return before the manager references are taken, so
		// notifyLevelChangeListeners cannot use those references on them.
		if (((((GameLevels.currentLevel == GameLevels.DOG_FIGHT) || (GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)) || (GameLevels.currentLevel == GameLevels.ESCAPE))))
		{
			return;
		}
		this.cm = CannonsManager.getInstance();
		this.om = ObstaclesManager.getInstance();
		this.dvm = DarthVaderManager.getInstance();
		this.dom = DarthObstaclesManager.getInstance();
		this.epm = ExhaustPortManager.getInstance();
		this.xfc = XWingFlightControls.getInstance();
		this.tras = TrenchRunArcadeSettings.getInstance();
		this.uim = UIManager.getInstance();
		// This passes only when the level is EXHAUST_PORT, so that level alone marks the final
		// level.
		if (((GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) || !((GameLevels.currentLevel == GameLevels.EXHAUST_PORT))))
		{
			return;
		}
		StateManager.isFinalLevel = true;
	}

	public Array getCourseList()
	{
		return this.courseList;
	}

	/// <summary>
	/// Arcade levels return the length saved when the queue was built. The other listed levels
	/// count the entries still in the queue that equal the current GameLevels value, and unknown
	/// levels return 0.
	/// </summary>
	public int getCourseLength()
	{
		int count = 0;
		int i = 0;
		int level = GameLevels.currentLevel;
		if (level == GameLevels.TRENCH_RUN_ARCADE)
		{
			return this.courseLength;
		}
		else if (level == GameLevels.HAN_SOLO_ARCADE)
		{
			return this.courseLength;
		}
		else if (level == GameLevels.CANNONS)
		{
			i = 0;
			while (i < this.courseList.length)
			{
				if (RuntimeServices.EqualityOperator(this.courseList[i], GameLevels.CANNONS))
				{
					count++;
				}
				i++;
			}
			return count;
		}
		else if (level == GameLevels.OBSTACLES)
		{
			i = 0;
			while (i < this.courseList.length)
			{
				if (RuntimeServices.EqualityOperator(this.courseList[i], GameLevels.OBSTACLES))
				{
					count++;
				}
				i++;
			}
			return count;
		}
		else if (level == GameLevels.HAN_SOLO)
		{
			i = 0;
			while (i < this.courseList.length)
			{
				if (RuntimeServices.EqualityOperator(this.courseList[i], GameLevels.HAN_SOLO))
				{
					count++;
				}
				i++;
			}
			return count;
		}
		else if (level == GameLevels.DARTH_VADER_CHASE)
		{
			i = 0;
			while (i < this.courseList.length)
			{
				if (RuntimeServices.EqualityOperator(this.courseList[i], GameLevels.DARTH_VADER_CHASE))
				{
					count++;
				}
				i++;
			}
			return count;
		}
		else if (level == GameLevels.EXHAUST_PORT)
		{
			i = 0;
			while (i < this.courseList.length)
			{
				if (RuntimeServices.EqualityOperator(this.courseList[i], GameLevels.EXHAUST_PORT))
				{
					count++;
				}
				i++;
			}
			return count;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Must run after init and after the level is set, because the builders read
	/// GameLevels.currentLevel and SettingsManager settings.
	/// </summary>
	public void  createCourse()
	{
		if (((GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) || (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)))
		{
			createArcadeCourseList(GameLevels.currentLevel);
			return;
		}
		createCourseList(GameLevels.currentLevel);
	}

	/// <summary>
	/// Keeps the instance state and the static TrenchContainerSettings.currentSection equal, so
	/// code that reads either one sees the same section.
	/// </summary>
	private void  setCurrentState(int state)
	{
		this.currentState = state;
		TrenchContainerSettings.currentSection = state;
	}

	/// <summary>
	/// Arcade levels take the blank count from the sublevel; other levels take it from difficulty.
	/// Turning controlTips on always gives more blanks.
	/// </summary>
	private void  setRollInCount()
	{
		int difficulty = 0;
		// This depends on the arcade levels being numbered above EXHAUST_PORT.
		if (SettingsDelegate.gameLevel > GameLevels.EXHAUST_PORT)
		{
			float subLevel = 0f;
			if (SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE)
			{
				subLevel = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();
			}
			else if (((SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) || (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE)))
			{
				subLevel = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
			}
			else
			{
				// Levels above EXHAUST_PORT that are not arcade sublevel modes get a fixed 3 or 4
				// and skip the sublevel bands.
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (3) : (4);
				return;
			}
			if (subLevel < 5)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (2) : (3);
			}
			else if (subLevel >= 5 && subLevel < 10)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (3) : (4);
			}
			else if (subLevel >= 10 && subLevel < 15)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (4) : (6);
			}
			else if (subLevel >= 15 && subLevel < 20)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (5) : (8);
			}
			else if (subLevel >= 20)
			{
				// Above sublevel 20 the count grows with the sublevel: at sublevel 22 it is 6
				// without tips and 10 with tips.
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? ((int)(subLevel - 16)) : ((int)(subLevel - 12));
			}
		}
		else
		{
			// A difficulty that matches none of the four constants leaves both counts unchanged.
			difficulty = SettingsDelegate.difficulty;
			if (difficulty == DifficultySettings.EASY)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (2) : (3);
				this.missionLevelNotificationCount = 1;
			}
			else if (difficulty == DifficultySettings.MEDIUM)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (3) : (4);
				this.missionLevelNotificationCount = 2;
			}
			else if (difficulty == DifficultySettings.HARD)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (4) : (6);
				this.missionLevelNotificationCount = 3;
			}
			else if (difficulty == DifficultySettings.JEDI)
			{
				this.rollInCount = (SettingsManager.getInstance().controlTips == false) ? (5) : (8);
				this.missionLevelNotificationCount = 4;
			}
		}
		Debug.Log("========================STATE MANAGER, CREATE COURSE UPDATE rollInCount: " + this.rollInCount);
	}

	/// <summary>
	/// Stages are appended in play order using &lt;= comparisons, so starting at an earlier level
	/// also queues every later stage. For example, OBSTACLES gives obstacles, Han Solo, Darth and
	/// exhaust port sections, while cannon sections are added only when the start level is exactly
	/// CANNONS.
	/// </summary>
	private void  createCourseList(int setToLevel)
	{
		Debug.Log("Create course list: " + setToLevel);
		this.courseList = new Array();
		setRollInCount();
		int i = 0;
		// A HAN_SOLO start skips the leading run-in blanks, so its turret entry comes first.
		if (setToLevel != GameLevels.HAN_SOLO)
		{
			i = 0;
			while (i < this.rollInCount)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		if (setToLevel == GameLevels.CANNONS)
		{
			i = 0;
			while (i < SettingsManager.getInstance().cannonsLevelSettings.levelDistance)
			{
				this.courseList.Push(TrenchContainerSettings.CANNON_SECTION);
				i++;
			}
			this.courseList.Push(TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE);
			i = 0;
			while (i < this.missionLevelNotificationCount)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		if (setToLevel <= GameLevels.OBSTACLES)
		{
			i = 0;
			while (i < SettingsManager.getInstance().obstacleLevelSettings.levelDistance)
			{
				this.courseList.Push(TrenchContainerSettings.OBSTACLE_SECTION);
				i++;
			}
			this.courseList.Push(TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE);
			i = 0;
			while (i < this.missionLevelNotificationCount)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		if (setToLevel <= GameLevels.HAN_SOLO)
		{
			this.courseList.Push(TrenchContainerSettings.HAN_SOLO_ENTER_TURRET);
			i = 0;
			while (i < SettingsManager.getInstance().hanSoloLevelSettings.levelDistance)
			{
				// At the midpoint one section is replaced by the transition, not added: with
				// levelDistance 10, index 5 becomes HAN_SOLO_TRANSITION_TIES and the block still
				// has 10 entries.
				if (i == Mathf.FloorToInt(SettingsManager.getInstance().hanSoloLevelSettings.levelDistance * 0.5f))
				{
					this.courseList.Push(TrenchContainerSettings.HAN_SOLO_TRANSITION_TIES);
				}
				else
				{
					this.courseList.Push(TrenchContainerSettings.HAN_SOLO_SECTION);
				}
				i++;
			}
			this.courseList.Push(TrenchContainerSettings.HAN_SOLO_EXIT_TURRET);
			this.courseList.Push(TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE);
			i = 0;
			while (i < this.rollInCount)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		// The lite build ends the queue here with LITE_VERSION_END, and stateChange starts game
		// over once that section is left.
		if (SettingsDelegate.lite_version == true)
		{
			this.courseList.Push(TrenchContainerSettings.LITE_VERSION_END);
		}
		else
		{
			if (setToLevel <= GameLevels.DARTH_VADER_CHASE)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				this.courseList.Push(TrenchContainerSettings.SHOW_DARTH_VADER);
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				// The extra blanks give time for the tip before the chase sections start.
				if (SettingsManager.getInstance().showDarthTip == true)
				{
					i = 0;
					while (i < this.rollInCount)
					{
						this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
						i++;
					}
				}
				i = 0;
				while (i < SettingsManager.getInstance().darthVaderChaseLevelSettings.levelDistance)
				{
					this.courseList.Push(TrenchContainerSettings.DARTH_VADER_CHASE_SECTION);
					i++;
				}
				this.courseList.Push(TrenchContainerSettings.HIDE_DARTH_VADER);
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				this.courseList.Push(TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE);
			}
			if (setToLevel <= GameLevels.EXHAUST_PORT)
			{
				this.courseList.Push(TrenchContainerSettings.START_EXHAUST_PORT);
				i = 0;
				while (i < SettingsManager.getInstance().exhaustPortLevelSettings.levelDistance)
				{
					this.courseList.Push(TrenchContainerSettings.EXHAUST_PORT_SECTION);
					i++;
				}
			}
		}
		this.courseIsBlanks = false;
		this.courseLength = this.courseList.length;
		// The distance shown to other code runs six sections past the queue length, e.g. a
		// 40-entry course reports 46, then drops by one per assigned container.
		StateManager.courseListDistance = this.courseLength + 6;
		Debug.Log("courseList: " + this.courseList.ToString());
	}

	/// <summary>
	/// A sublevel course is built as an opening, a body of sections, and a closing. The opening
	/// comes in a Darth form or a plain form. The closing ends with TRENCH_ARCADE_SUBLEVEL_END,
	/// which makes stateChange build the next course.
	/// </summary>
	private void  createArcadeCourseList(int setToLevel)
	{
		this.courseList = new Array();
		setRollInCount();
		int i = 0;
		// A sublevel that divides evenly by darthFrequency starts with Vader, except in Han Solo
		// arcade. With darthFrequency 3, sublevels 3, 6 and 9 qualify.
		if ((((TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() % TrenchRunArcadeSettings.getInstance().darthFrequency) == 0) && !(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)))
		{
			i = 0;
			while (i < this.rollInCount)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
			this.courseList.Push(TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_START_WITH_VADER);
			if (SettingsManager.getInstance().showDarthTip == true)
			{
				i = 0;
				while (i < this.rollInCount)
				{
					this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
					i++;
				}
			}
			else
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
			}
		}
		else
		{
			// The plain opening is the start marker followed by 4 blanks.
			this.courseList.Push(TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_START);
			i = 0;
			while (i < 4)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE)
		{
			// The loop bounds are compared as floats. At sublevel 6 the distance is 20, which
			// gives 10 sections, the transition, then 17 sections. At sublevel 5 the distance is
			// 19, and 9.5 and 16.5 still give 10 and 17.
			int hanSoloDistance = 14 + TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
			Debug.Log("CREATE HAN SOLO COURSE: cannonCount: " + TrenchRunArcadeSettings.getInstance().getCannonDistance() + ", obstacleCount: " + (TrenchRunArcadeSettings.getInstance().getObstacleDistance() * 3));
			i = 0;
			while (i < hanSoloDistance * 0.5f)
			{
				this.courseList.Push(TrenchContainerSettings.HAN_SOLO_SECTION);
				i++;
			}
			this.courseList.Push(TrenchContainerSettings.HAN_SOLO_TRANSITION_TIES);
			i = 0;
			while (i < hanSoloDistance * 0.5f + 7)
			{
				this.courseList.Push(TrenchContainerSettings.HAN_SOLO_SECTION);
				i++;
			}
		}
		else
		{
			i = 0;
			while (i < TrenchRunArcadeSettings.getInstance().getCannonDistance())
			{
				this.courseList.Push(TrenchContainerSettings.CANNON_SECTION);
				i++;
			}
			i = 0;
			while (i < TrenchRunArcadeSettings.getInstance().getObstacleDistance())
			{
				this.courseList.Push(TrenchContainerSettings.OBSTACLE_SECTION);
				i++;
			}
		}
		// This repeats the opening test, so a HIDE_DARTH_VADER is queued only when the opening
		// showed him.
		if ((((TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() % TrenchRunArcadeSettings.getInstance().darthFrequency) == 0) && !(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)))
		{
			this.courseList.Push(TrenchContainerSettings.HIDE_DARTH_VADER);
		}
		this.courseList.Push(TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_END);
		// After sublevel 7, levelTransitionDistance blanks follow the end marker. Earlier
		// sublevels are only padded up to 7 entries: a plain opening with no sections holds 6
		// entries, so 1 blank is added.
		if (TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() > 7)
		{
			i = 0;
			while (i < SettingsManager.getInstance().trenchRunArcadeSettings.levelTransitionDistance)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		else if (this.courseList.length < 7)
		{
			int missingBlanks = 7 - this.courseList.length;
			i = 0;
			while (i < missingBlanks)
			{
				this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
				i++;
			}
		}
		this.courseIsBlanks = false;
		this.courseLength = this.courseList.length;
		StateManager.courseListDistance = this.courseLength + 6;
		Debug.Log("ARCADE courseList: courseLength: " + StateManager.courseListDistance + ", courseList: " + this.courseList.ToString() + ", DARTH?: " + (TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel() % TrenchRunArcadeSettings.getInstance().darthFrequency));
		// Runs after the queue is replaced, because this method is also called from stateChange
		// while containers are already holding assignments.
		TrenchManager.getInstance().updateContainerAssignments();
	}

	/// <summary>
	/// Marks the queue as 200 blanks but leaves courseLength and courseListDistance as they were.
	/// </summary>
	private void  createCourseBlanks()
	{
		this.courseList = new Array();
		this.courseIsBlanks = true;
		int i = 0;
		i = 0;
		while (i < 200)
		{
			this.courseList.Push(TrenchContainerSettings.TRENCH_BLANK);
			i++;
		}
		Debug.Log("-------------- BLANKS CREATED: " + this.courseList.length);
	}

	/// <summary>
	/// Takes the front of the queue for the container, or a blank when the queue is empty. It
	/// returns true when this entry ends a run of equal entries. For example, with the queue
	/// [BLANK, BLANK, CANNON], the first call returns false and the second returns true.
	/// </summary>
	public bool  assignTrenchContainerLevel(TrenchContainer tc)
	{
		// The old state is saved first so the container can compare it with the new one.
		tc.previousState = tc.assignedState;
		if (this.courseList.length == 0)
		{
			tc.assignedState = TrenchContainerSettings.TRENCH_BLANK;
		}
		else
		{
			tc.assignedState = RuntimeServices.UnboxInt32(this.courseList.Shift());
		}
		// Counts down one per assignment and clamps at zero, so the value cannot go negative once
		// the queue is exhausted.
		if (!(StateManager.courseListDistance < 1))
		{
			StateManager.courseListDistance--;
		}
		else
		{
			StateManager.courseListDistance = 0;
		}
		// Once the queue is empty, every branch returns true.
		if (this.courseList.length == 0)
		{
			Debug.Log("			LAST TRENCH SECTION ASSIGNED: " + GameLevels.currentLevel);
			if (((SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) || (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE)))
			{
				return true;
			}
			if (GameLevels.currentLevel == GameLevels.EXHAUST_PORT)
			{
				Debug.Log("			SHOULD CREATE ANOTHER EXHAUST PORT LIST");
			}
			return true;
		}
		if (!RuntimeServices.EqualityOperator(tc.assignedState, this.courseList[0]))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The arcade branch takes priority; the exhaust port and lite checks apply only to other
	/// levels. setCurrentState runs before the listeners, so they already see current as the active
	/// section.
	/// </summary>
	public void  stateChange(int previous, int current)
	{
		Debug.Log("		LEVEL CHANGE: " + previous + " | " + current);
		if (previous == TrenchContainerSettings.TRENCH_BLANK)
		{
			Debug.Log("		ROLL IN COMPLETE");
		}
		if (current == TrenchContainerSettings.TRENCH_BLANK)
		{
			Debug.Log("		ROLL IN STARTED");
		}
		if (((GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) || (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)))
		{
			if (current == TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_END)
			{
				// The level-complete coroutine is started and the next queue is built right away.
				// Because this happens in the same call, containers keep receiving sections with
				// no gap in the queue.
				TrenchRunArcadeGameManager.getInstance().StartCoroutine_Auto(TrenchRunArcadeGameManager.getInstance().levelComplete());
				createArcadeCourseList(GameLevels.currentLevel);
			}
		}
		else if (previous == TrenchContainerSettings.EXHAUST_PORT_SECTION)
		{
			Debug.Log("			GAME OVER");
		}
		else if (previous == TrenchContainerSettings.LITE_VERSION_END)
		{
			Debug.Log("====================GAME OVER FOR LITE VERSION");
			GameEngine.getInstance().StartCoroutine_Auto(GameEngine.getInstance().handleMissionGameOver(false));
		}
		setCurrentState(current);
		notifyLevelChangeListeners(previous);
	}

	/// <summary>
	/// Uses xfc, dvm and uim, so init must have stored them for the current level. LevelManager is
	/// told first, then the flight controls, the Vader manager and the UI receive the previous
	/// section.
	/// </summary>
	public void  notifyLevelChangeListeners(int previousLevel)
	{
		Debug.Log("============================== NOTIFY LEVEL CHANGE: " + GameLevels.currentLevel);
		LevelManager.getInstance().levelComplete(GameLevels.currentLevel);
		this.xfc.handleLevelChange(previousLevel);
		this.dvm.handleLevelChange(previousLevel);
		this.uim.handleLevelChange(previousLevel);
	}

	public void  notifyRollInCompleteListeners()
	{
	}

	public void  resetOnDeath()
	{
	}

	public void  Main()
	{
	}

}
