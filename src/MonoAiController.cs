/*
 * Drives a bot-controlled fighter by keeping a first-in, first-out queue of Task objects and
 * answering the base controller's input queries from whichever task is at the head of that queue.
 * Each Think call runs AI(). AI() refreshes the chosen enemy in FindEnemy, starts the head task's
 * timer once, advances the task in CheckTasks and can cut it short in CheckCondition; when the
 * idle task is at the head, FindEnemy or FindFreeWaypoint queue a new plan. A plan is built by
 * enqueueing several tasks and then calling TaskEnd, which drops the current head so the first new
 * task takes over. TaskEnd also re-adds an idle task when the queue runs empty. Navigation tasks
 * move the bot through the NavMeshAgent, which is enabled only while such a task runs;
 * move-to-direction tasks instead steer the character motor through the axis getters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class MonoAiController : MonoPlayerController
{
	public Transform target;		
	/// <summary>
	/// Radius passed to the level controller's nearest-sound query in IsHearSomething.
	/// </summary>
	public float hearRadius 	= 10f;
	
	public bool debugLog 	= false;
	
    /// <summary>
    /// Overwritten in Init with the quest bot's level; combat code compares it against 15, 35, 70
    /// and 80 to pick attack odds and delays.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt AILevel = 100;
	/// <summary>
	/// When set, FindEnemy only considers opponents whose IsAI returns true.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool ignorePlayers = false;	
    CodeStage.AntiCheat.ObscuredTypes.ObscuredBool disableAi = false;

	
	NavMeshAgent agent;	
	/// <summary>
	/// Absolute time of the next full enemy scan; FindEnemy pushes it one second ahead each scan.
	/// </summary>
	float findEnemyTime = 0f;
	MonoPlayer targetEnemy;
	Waypoint[] waypoints;
	
    /// <summary>
    /// Earliest time FindEnemy may make a new idle-state combat decision; Attack and the
    /// blocked-hit branch of CheckCombat push it forward, and a queued dodge sets it back to 0.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat attackTime = 0f;
	
	/// <summary>
	/// Remembered enemies. The last-seen time and position live on the MonoPlayer objects
	/// themselves, so every bot tracking the same enemy reads and writes the same values.
	/// </summary>
	ArrayList enemyFromMemory = new ArrayList();
	/// <summary>
	/// Absolute time of the next sound query, spaced 0.5 s apart when there is no threat and 2 s
	/// apart while one is set.
	/// </summary>
	float hearTime = 0f;
	/// <summary>
	/// True once the agent's destination has been set for the current navigation task; CheckTasks
	/// calls CalculatePath while it is false.
	/// </summary>
	bool calculatePath = false;
	/// <summary>
	/// Point the bot should investigate, with Vector3.zero meaning none. It is set from a hit
	/// direction or a heard sound and cleared once a target exists or a look-around has been
	/// queued.
	/// </summary>
	Vector3 vecThreat 			= Vector3.zero;
	/// <summary>
	/// Result of the latest sound query, reset to zero at the start of every FindEnemy call;
	/// CONDITION_HEAR_SOUND ends a task when it is non-zero.
	/// </summary>
	Vector3 vecObjectToHear 	= Vector3.zero;
	float defendTime 			= 0f;
	float findFreeWaypointTime 	= 0f;
	float dodgeTime 			= 0f;

	/// <summary>
	/// Head is the running task. TaskEnd and ResetAi add an idle task whenever the queue would
	/// otherwise stay empty, because most getters read the head's type.
	/// </summary>
	Queue taskQueue = new Queue();

	/// <summary>
	/// Assigned in InitAI from child sensors by type; a sensor left null makes the matching
	/// movement checks return false.
	/// </summary>
	MonoAiSensor sensorMoveForward;
	MonoAiSensor sensorMoveBackward;
	MonoAiSensor sensorMoveLeft;
	MonoAiSensor sensorMoveRight;

	/// <summary>
	/// One queued step of the bot's plan. The meaning of value1 depends on type: it is the arrival
	/// distance for navigation tasks and the distance to travel for sideways or backward
	/// move-to-direction tasks.
	/// </summary>
	public class Task
	{
		public static int TASK_IDLE;
		public static int TASK_MOVE_TO_POSITION = 1;
		public static int TASK_PRESS_KEY = 2;
		public static int TASK_MOVE_TO_ENEMY = 3;
		public static int TASK_WAIT = 4;
		public static int TASK_LOOK_TO_VECTOR = 5;
		public static int TASK_MOVE_TO_DIR = 6;
		public static int TASK_LOOK_TO_ENEMY = 7;
		public static int TASK_DODGE = 8;
				
		/// <summary>
		/// Condition values are bit flags combined with | and tested with &amp; in CheckCondition;
		/// CONDITION_NONE is 0 and matches nothing.
		/// </summary>
		public static int CONDITION_NONE;
		public static int CONDITION_ENEMY_IS_NEAR = 1;
		public static int CONDITION_TARGET_ENEMY_IS_DISAPPEAR = 2;
		public static int CONDITION_HIT_BLOCKED = 4;
		public static int CONDITION_ENEMY_FOUND = 8;				        
		public static int CONDITION_CHECK_MOVING_COLLISIONS = 32;
		public static int CONDITION_JUMP_ATTACK = 64;
		public static int CONDITION_HEAR_SOUND = 128;
								
		public int type;
		public string name;
		public int keys;
		/// <summary>
		/// Holds a delay in seconds when queued; AI() adds Time.time to it when the task reaches
		/// the head, turning it into an absolute start time.
		/// </summary>
		public float start_time;
		public float value1;
		public int condition;
		public int move_dir;
		
		public Vector3 position;
		public int state;
		public bool timer_started;
				
		/// <summary>
		/// A task counts as started only after AI() has started its timer and its absolute start
		/// time has passed. A zero delay stays 0, so it counts as started as soon as the timer
		/// starts; a 0.05 delay that reaches the head at Time.time 10 starts at 10.05.
		/// </summary>
		public bool IsStarted()
		{
			return timer_started && start_time < Time.time;
		}
				
	}
	
	public override void Init()
	{
		base.Init();
		
		agent 					= GetComponent<NavMeshAgent>();
		// The agent stays disabled until a navigation task starts it in StartNavigation.
		agent.enabled 			= false;
		agent.speed 			= player.GetMotor().GetMaxForwardSpeed();
		agent.autoTraverseOffMeshLink = true;
		
		// StopNavigation acts only on an enabled agent, so after the line above it changes
		// nothing.
		StopNavigation();
				
		if (disableAi) {
			agent.enabled = false;
		}
		
		InitAI();
		// The counter is static and shared by all bots, so successive bots get nameId 1, 2, 3 and
		// so on.
		counter++;
		nameId = counter;
        QuestBot questBot = player.GetQuestBot();
        // Generate runs before the AI level and the single flag are read from the same quest bot.
        questBot.Generate();
        AILevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt) questBot.GetAiLevel();
        single = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)questBot.single;
		// Random localized nickname chosen by the character's gender; GetName returns it.
		nickname = LocalizationController.GetRandomNickname(player.GetCharacter().GetGender());

    }
        
	static int counter = 0;

	int nameId;

	/// <summary>
	/// Melee reach used to decide when an enemy is in hit range. It is 1.6 by default and raised to
	/// 1.85 in InitItems for two-handed weapons.
	/// </summary>
	float maxAttackDistance = 1.6f;
	    
	public override void Disable(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool state)
	{
		disableAi = state;
		// Navigation is stopped only when disabling a bot whose agent is running; ResetAi runs for
		// both enable and disable.
		if (state && agent.enabled)
		{
			StopNavigation();
			Reset();
		}
		
		ResetAi();
	}
	
	ArrayList attackIndexList = new ArrayList();
	string nickname = string.Empty;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredBool single = false;

	public void InitAI() {
		// Seeds the queue with an idle task so GetFirstTask has a head from the first frame.
		AddTask(Task.TASK_IDLE, Vector3.zero, Utils.DIR_FORWARD, 0f, Task.CONDITION_NONE, 0, 0.0f);

		CalcAttackDistance();

		FillMovingAttacksIndexList();	

		SelectTeam();
			

		// Sensors are classified by type; if two children report the same type, the later one in
		// the array overwrites the earlier.
		MonoAiSensor[] sensors = GetComponentsInChildren<MonoAiSensor>();
		foreach(MonoAiSensor sensor in sensors)
		{
			sensor.Init();
			
			CHARACTER_SENSOR type = sensor.GetSensorType();
			if (type == CHARACTER_SENSOR.BACKWARD) sensorMoveBackward 	= sensor;
			else if (type == CHARACTER_SENSOR.LEFT) sensorMoveLeft 		= sensor;
			else if (type == CHARACTER_SENSOR.RIGHT) sensorMoveRight 	= sensor;
			else if (type == CHARACTER_SENSOR.FORWARD) sensorMoveForward= sensor;
		}


		// Waypoints are gathered once here; FindFreeWaypoint picks from this array.
		waypoints = FindObjectsOfType(typeof(Waypoint)) as Waypoint[]; 
		
		
	}

	void SelectTeam()
	{
		GAME_MODE room_game_mode = @global.networkController.GetRoomGameMode();
		
		// Only in team deathmatch, and only for a bot that has no team yet, is a team chosen;
		// otherwise the bot keeps its team.
		if ((room_game_mode != GAME_MODE.TEAM_DEATHMATCH) || (player.GetStats().team != TEAM.NONE))
			return;
	
		player.SetTeam(levelController.GetBestFreeTeam());
	}
	
	public override void InitItems()
	{
        
        QuestBot questBot = player.GetQuestBot();

		// A helmet is spawned only if the skin allows helmets and the quest bot returns an id
		// above 0.
		if (@global.gameController.IsAllowHelmetForSkin(player.GetCharacter().GetSkin()))
		{
            int helmet = questBot.GetHelmetId();

			if (helmet > 0)
			{
				player.SpawnPlayerItemById(helmet);
			}
		}
		
		string[] itemsIds 	= questBot.GetItemsIds();
		if (itemsIds != null && itemsIds.Length > 0)
		{
			for(int index = 0; index < itemsIds.Length; index ++)
			{
				if (itemsIds[index] == null) continue;
				
				// Item ids arrive as strings; each non-null entry must parse as an integer, and
				// null entries are skipped.
				player.SpawnPlayerItemById(Convert.ToInt32(itemsIds[index]));
			}
		}
		
		int weapon 	    = questBot.GetWeaponId();
		
		player.SpawnPlayerItemById(weapon);
		
		// Two-handed weapons lengthen the melee reach and never get a shield; one-handed weapons
		// get the quest bot's shield when its id is above 0.
		if (Utils.IsTwoHandedWeapon(weapon))
		{
			maxAttackDistance = 1.85f;
		}
		else
		{
			int shield = questBot.GetShieldId();
			if (shield > 0)
			{
				player.SpawnPlayerItemById(shield);	
			}
		}
	}
	
	public override void SwicthToFirstWeapon(BaseUserItem[] userItems)
	{
		// Switches to the first weapon in array order and ignores the rest.
		foreach(BaseUserItem userItem in userItems) {
			if (userItem.type == USER_ITEM_TYPE.WEAPON) {
				player.SwitchToWeapon(userItem.DBid);
				break;
			}
		}
	}
	
	public override void SwicthToFirstShield(BaseUserItem[] userItems)
	{
		foreach(BaseUserItem userItem in userItems) {
			if (userItem.type == USER_ITEM_TYPE.SHIELD) {
				player.SwitchToShield(userItem.DBid);
				break;
			}
		}		
	}

	public override  void Think()
	{
		if (player == null) {
			return;
		}
		
		// Only the instance that owns this player runs AI; remote copies skip thinking.
		if ( !player.IsMine() )
		{
            return;
		}
	
		if (disableAi || player.IsDead())
		{
			return;
		}
		
		AI();
	}
	
	void CalculatePath()
	{
		Task task = GetFirstTask();
		// The flag is set even when the head is not a navigation task or the agent is off, so
		// CheckTasks will not retry until something clears it.
		calculatePath = true;
		if (task.type == Task.TASK_MOVE_TO_ENEMY || task.type == Task.TASK_MOVE_TO_POSITION)
		{
			if (agent.enabled)
			{
				agent.SetDestination(task.position);
			}						
		}
	}
	
	public override string GetName()
	{
		return nickname;
	}
	
	public override Vector3 GetMoveDirectory() 
	{
		if (player == null || player.IsDead())
		{
			return Vector3.zero;
		}
		
		Task task = GetFirstTask();
		// During move-to-direction tasks, movement comes from the bot's own transform; otherwise
		// the agent's desired velocity steers it.
		if (IsFreeMove() && task.type == Task.TASK_MOVE_TO_DIR)
		{
			Vector3 direction = transform.forward;	
			
			if (task.move_dir == Utils.DIR_LEFT)
			{
				direction = -transform.right;
			}
			else if (task.move_dir == Utils.DIR_RIGHT)
			{
				direction = transform.right;
			}
			else if (task.move_dir == Utils.DIR_BACKWARD)
			{
				direction = -transform.forward;
			}						
			
			direction.Normalize();
			// The vertical part is dropped after normalizing; for an upright bot, forward and
			// right already have y of 0, so the result keeps unit length.
			direction.y = 0f;
			return direction;	
		}
		return agent.desiredVelocity;
	}
	
	
	public override float GetMoveAxisDir() {
		Task task = GetFirstTask();
        // Returns -1 only while walking backward under a move-to-direction task, and 1 in every
        // other case.
        if (IsFreeMove() && task.type == Task.TASK_MOVE_TO_DIR && task.move_dir == Utils.DIR_BACKWARD) {
			return -1;
		}
		return 1;
	}
	
	/// <summary>
	/// Makes the dodge press report once per dodge task. AddTask clears it for each new dodge, and
	/// CheckTasks waits for it before ending the dodge.
	/// </summary>
	bool dodgeButtonPressed = false;
	
	public override bool IsDodgeButtonPressed() {
		Task task = GetFirstTask();
		if (!dodgeButtonPressed) {
			if (task != null && task.IsStarted() && task.type == Task.TASK_DODGE)
			{
				dodgeButtonPressed = true;
				return true;
			}
		}
		
		return false;
	}
	
	public override float GetVerticalAxis()
	{
		Task task = GetFirstTask();
		if (task == null) return 0f;				
		
		if (IsFreeMove()) {
			if (task.type == Task.TASK_MOVE_TO_DIR) {
				if (task.move_dir == Utils.DIR_BACKWARD)
					return -1;
				return 1;
			}
		} else if (task.IsStarted() && task.type == Task.TASK_DODGE)
		{
			if (task.move_dir == Utils.DIR_BACKWARD)
				return -1;
			if (task.move_dir == Utils.DIR_FORWARD)
				return 1;
		}
		// With no steering case matched, the agent's desired speed is returned as-is, not clamped
		// to 1.
		return agent.desiredVelocity.magnitude;
	}


	public override float GetHorizontalAxis()
	{
		Task task 	= GetFirstTask();
		if (task == null) return 0f;
				
		if (IsFreeMove())
		{
			if (task.type == Task.TASK_MOVE_TO_DIR)
			{
				if (task.move_dir == Utils.DIR_LEFT)
					return -1;
				else if (task.move_dir == Utils.DIR_RIGHT)
					return 1;
			}
		}
		else if (task.IsStarted() && task.type == Task.TASK_PRESS_KEY)
		{
			if (task.keys == Utils.KEY_LEFT)
			{
				TaskEnd();
				return -1;
			}
			else if (task.keys == Utils.KEY_RIGHT)
			{
				TaskEnd();
				return 1;
			}			
		}
		else if (task.IsStarted() && task.type == Task.TASK_DODGE) {
			if (task.move_dir == Utils.DIR_LEFT)
				return -1;
			else if (task.move_dir == Utils.DIR_RIGHT)
				return 1;
		}
		return 0;

	}
	
	public override bool IsAI()
	{
		return true;
	}
	
	public override bool IsUseCharacterMotor()
	{		
		// The character motor is used only during move-to-direction tasks; navigation tasks leave
		// movement to the agent.
		return IsFreeMove();
	}
	
	public override float GetMoveSpeed()
	{
		if (agent.enabled)
		{
			return agent.desiredVelocity.magnitude;
		}
		return 0f;
	}
	

	
	public override void Death()
	{
		findEnemyTime = 0f;
		calculatePath = false;
		defendTime = 0f;

		vecThreat = Vector3.zero;
		// Delays sound listening for one second after death.
		hearTime = Time.time + 1.0f;
			
		ResetAi();
		StopNavigation();
		enemyFromMemory.Clear();
		targetEnemy = null;
	}
	
	
	public override bool IsSingle()
	{
		return single;
	}
	
	bool comboOnce = false;
	
	public override void PlayingComboEvent()
	{
		// Runs at most once per Attack call, because Attack clears comboOnce. The extra attack
		// press goes to the tail, and TaskEnd removes the current head so the next queued step
		// starts.
		if (!comboOnce)
		{
			comboOnce = true;
            AddTask(Task.TASK_PRESS_KEY, Vector3.zero, Utils.DIR_FORWARD, 0f, Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR, Utils.KEY_ATTACK, 0);
            TaskEnd();
		}
	}
	
	public override bool IsAttackButtonPressed()
	{
		Task task = GetFirstTask();
		
		if (task == null) return false;
		
		// Reading an attack press consumes it, so each press task yields a single true.
		if (task.IsStarted() && task.type == Task.TASK_PRESS_KEY && task.keys == Utils.KEY_ATTACK)
		{
			TaskEnd();
			return true;
		}
		
		return false;
	}
	
	
	void StartNavigation()
	{
		// The agent must be enabled first, because CalculatePath sets a destination only on an
		// enabled agent.
		agent.enabled = true;			
		CalculatePath();		
		agent.Resume();
	}
	
	void StopNavigation()
	{
		if (agent.enabled)
		{
			// Stops and clears the path before disabling, so a later StartNavigation begins from a
			// clean state.
			agent.Stop();
			agent.ResetPath();
			agent.enabled = false;
		}
	}
	
	public override bool IsAgentEnabled()
	{
		return agent.enabled;
	}

	void Reset()
	{
	}
	
	public override void TakeDamageAlert(Vector3 vecHitDir)
	{
		if (!player.IsMine()) return;
		
		ResetAi();
		// Threat point lies 0.2 units opposite to the hit direction: a hit direction of (1,0,0) at
		// position (5,0,5) gives (4.8,0,5). takeDamage then raises defend chances and lowers
		// attack odds.
		vecThreat 	= vecHitDir * -0.2f + transform.position;		
		takeDamage 	= true;		
	}
	
	public override void ClearDataFrom(MonoPlayer target) {
		// Forgets a player in both the memory list and the current target.
		MonoPlayer playerEnemyData = FindInMemory(target);
		if (playerEnemyData != null)
			RemoveFromMemory(playerEnemyData);
		if (targetEnemy == target)
			targetEnemy = null;
	}

	/// <summary>
	/// Set when this bot's own action plays backward, and read in CheckCombat and ApplyAttackRnd.
	/// </summary>
	bool lastAttackBlocked = false;
	/// <summary>
	/// Set in CheckCondition when the target's action plays backward; CheckCombat consumes it on
	/// the next defend roll.
	/// </summary>
	bool lastHitBlocked = false;
	bool takeDamage = false;
	
	public void AI() {
		
		if (!lastAttackBlocked && player.IsActionPlayingBackward())
		{
			lastAttackBlocked = true;
		}
						
		if (taskQueue.Count > 0)
		{
			Task task = (Task)taskQueue.Peek();
			if (task != null)
			{
				FindEnemy();
				
				if (!task.timer_started)
				{
					// Navigation tasks wait until the bot is grounded before their timer starts;
					// every other type starts at once.
					if ((IsNavigationTask() && player.GetMotor().grounded) || !IsNavigationTask())
					{
						// A zero delay stays 0, so it already counts as passed in IsStarted.
						if (task.start_time > 0)
						{
							task.start_time += Time.time;
						}
						
						task.timer_started = true;
						// Runs once per task, when its timer starts.
						PrepareCurrentTask();
					}
				}
				
				// Progress checks wait for the start time, but CheckCondition below runs every
				// frame, even for a task still waiting on its delay.
				if (task.IsStarted())
					CheckTasks();
				
				CheckCondition();
				
				// ничего нет - ищем свалку, стоит на месте
				if (targetEnemy == null && task.type == Task.TASK_IDLE) {
					FindFreeWaypoint();
				}				
				
			}
		}
	}
	
	
	void FindFreeWaypoint()
	{
		Waypoint waypoint = null;
		int tried_count = 0;
		if (findFreeWaypointTime > Time.time) {
			return;
		}
		
		// With 0 or 1 waypoints, wandering is pushed 9999 s into the future.
		if (waypoints.Length <= 1) {
			findFreeWaypointTime = Time.time + 9999f;
			return;
		}
		
		Vector3 vecPos = transform.position;
		// Draws random waypoints until one lies more than 5 units away. The thirty-first draw is
		// discarded, so at most 30 draws can succeed, and a failure retries after 5 s.
		while (waypoint == null || (Vector3.Distance(vecPos, waypoint.transform.position) <= 5.0f)) {
			int index = UnityEngine.Random.Range(0, waypoints.Length);
			waypoint = waypoints[index];
			tried_count++;
			if (tried_count > 30) {
				waypoint = null;
				break;
			}			
		}
			
		if (waypoint == null)
		{
			findFreeWaypointTime = Time.time + 5f;
			return;
		}

		NavMeshHit hit;
		
		// The destination is the nearest navmesh edge point to the waypoint, searched across all
		// areas (-1).
		if (!NavMesh.FindClosestEdge(waypoint.transform.position, out hit, -1) )
		{
			findFreeWaypointTime = Time.time + 5f;
			return;
		}

		// The walk is abandoned once an enemy is found or a sound is heard; TaskEnd drops the idle
		// head so this task runs.
		AddTask(Task.TASK_MOVE_TO_POSITION, hit.position, Utils.DIR_FORWARD, Utils.NEAR_POSITION_RANGE, Task.CONDITION_ENEMY_FOUND | Task.CONDITION_HEAR_SOUND, 0, 0.0f);
		TaskEnd();
				
	}
	

	
	Vector3 IsHearSomething(SOUND_PRIORITY_TYPE priority)
	{
		// Callers treat Vector3.zero as nothing heard.
		return @global.gameController.GetLevelController().GetNearestSound(transform.position, priority, hearRadius, player);
	}
	
	
    /**
     * @purpose Поиск вероятного противника.
     */
	public void FindEnemy()
	{
		ArrayList deleteData 	= new ArrayList(); // Кэш для удаления игроков
		
		MonoPlayer lastSeenEnemy 	= null;
		MonoPlayer nearestEnemy 	= null;
						
		// 99999 works as the no-candidate range until a closer enemy replaces it.
		float nearEnemyMinRange 	= 99999;
		
		MonoPlayer enemyOutSight 	= null;
		float enemyOutSightMinRange = 99999;
		
		
		// Set only when a new target is chosen in this call; otherwise it stays 0, so the threat
		// and sound comparisons below never drop the target and the sound priority stays HIGH.
		float targetDistance 		= 0;
				
		// Previous target, which is dropped if it has died.
		MonoPlayer playerEnemyData = targetEnemy;
		vecObjectToHear = Vector3.zero;
				
		if (playerEnemyData != null)
		{
			if (playerEnemyData.IsDead())
			{
				playerEnemyData = null;
			}			
		}
				
		// Full scan at most once per second; between scans the current target carries over.
		if (findEnemyTime < Time.time) {
			findEnemyTime = Time.time + 1.0f;
			
			foreach(MonoPlayer playerEnemy in @global.gameController.GetLevelController().GetActivePlayers())
			{
				if (playerEnemy == player || player.IsTeammate(playerEnemy))
					continue;

				Vector3 playerEnemyPos = playerEnemy.transform.position;

                if (!playerEnemy.IsDead())
				{						
					// With ignorePlayers set, only AI opponents are considered.
					if (!ignorePlayers || (ignorePlayers && playerEnemy.IsAI()))
					{
						float fDist = Vector3.Distance(playerEnemyPos, transform.position);
						// Registers the enemy; its last-seen data is reset only the first time it
						// is added.
						MonoPlayer enemyData = AddInMemory(playerEnemy);
						
						bool isInSight = player.IsInSight(playerEnemy);
                        // An enemy is a candidate if it is in sight now, or if it was seen before
                        // and FVisible still returns a non-zero vector (&& binds tighter than ||).
                        if (isInSight || enemyData.aiLastSeenTime != 0 && player.FVisible(playerEnemy) != Vector3.zero)
						{
							if (isInSight)
							{									
								enemyData.aiLastSeenPosition 	= Vector3.zero;
								enemyData.aiLastSeenTime 		= Time.time;
							}
							
							// Candidates facing this bot and not ragdolled compete for
							// nearestEnemy; the rest compete for enemyOutSight.
							if (playerEnemy.IsInSight(player) && !playerEnemy.IsOnRagdoll())
							{
								if (fDist < nearEnemyMinRange)
								{
									nearEnemyMinRange = fDist;
									nearestEnemy = playerEnemy;
								}	
							}
							else
							{
								if (fDist < enemyOutSightMinRange)
								{
									enemyOutSightMinRange = fDist;
									enemyOutSight = playerEnemy;
								}
							}
						}
						else
						{
							// On first losing sight, the last-seen point becomes the ground under
							// the enemy; if no ground is found, the enemy is forgotten as unseen.
							if (enemyData.aiLastSeenTime != 0 && enemyData.aiLastSeenPosition == Vector3.zero)
							{
								enemyData.aiLastSeenPosition = CalculatePositionForMovingDistance(playerEnemyPos);
                                if (enemyData.aiLastSeenPosition == Vector3.zero)
                                    enemyData.aiLastSeenTime = 0;
							}
							
							// The first lost enemy in iteration order that has a last-seen point
							// becomes the one to chase.
							if (lastSeenEnemy == null && enemyData.aiLastSeenPosition != Vector3.zero)
							{
								lastSeenEnemy = enemyData;
							}
						}						
						
						// Live, eligible enemies stay in memory; dead or filtered ones fall
						// through to removal below.
						continue;
								
					}
				}
				
				// Нету в виду - удаляется.
				MonoPlayer playerTarget = FindInMemory(playerEnemy);
				if (playerTarget != null) deleteData.Add(playerTarget);
			}			

			targetEnemy = null;
			
			// A new target is chosen only when there was none, or when a different enemy is facing
			// this bot.
			if ((playerEnemyData == null) || (playerEnemyData != nearestEnemy && nearestEnemy != null)) {
				if (nearestEnemy != null && enemyOutSight == null)
				{
					targetEnemy = nearestEnemy;
					targetDistance = nearEnemyMinRange;
					// Switching away from a previous target throws away the plan built for it.
					if (playerEnemyData != null)					
					{
						playerEnemyData = null;
						ResetAi();						
					}
				} 
				else if (enemyOutSight != null && nearestEnemy == null)
				{
					targetEnemy = enemyOutSight;
					targetDistance = enemyOutSightMinRange;
				} 
				else if (enemyOutSight != null && nearestEnemy != null)
				{
					// An out-of-sight enemy wins only if it is more than 2 units closer. For
					// example, a facing enemy at 6 and an out-of-sight one at 3.5 gives a 2.5 gap,
					// so the out-of-sight enemy wins; at 4.5 the gap is 1.5, so the facing enemy
					// is kept.
					if (enemyOutSightMinRange < nearEnemyMinRange && Mathf.Abs(enemyOutSightMinRange-nearEnemyMinRange) > 2)
					{
						targetEnemy = enemyOutSight;
						targetDistance = enemyOutSightMinRange;
					}
					else
					{
						targetEnemy = nearestEnemy;
						targetDistance = nearEnemyMinRange;
					}
				}
				
			}
						
			// Keeps the previous live target when the scan found nothing to switch to.
			if (playerEnemyData != null && targetEnemy == null)
			{
				targetEnemy = playerEnemyData;
			}
			
			// Сносим лишних
			if (deleteData.Count > 0)
			{
				foreach(MonoPlayer playerEnemyData2 in deleteData)
				{
					RemoveFromMemory(playerEnemyData2);
				}
			}		
			
			
		}
		
		Task aiTask = GetFirstTask();
		
		if ((targetEnemy == null) || (targetEnemy != null && targetEnemy != playerEnemyData))
		{				
			if (vecThreat != Vector3.zero)
			{
				float fDist = Vector3.Distance(vecThreat, transform.position);
				// For a new or missing target, a threat point more than 0.5 units closer than the
				// target makes the bot investigate instead. A target at 4 and a threat at 3 drops
				// the target.
				if (fDist < targetDistance && Mathf.Abs(fDist - targetDistance) > 0.5f)
				{
					targetEnemy = null;
				}
			}
		}
		
		if (targetEnemy != null)
		{
			if (hearTime < Time.time) {

                SOUND_PRIORITY_TYPE priority = SOUND_PRIORITY_TYPE.HIGH;
				// HIGH priority sounds are queried when the target is within 3 units, MEDIUM
				// otherwise.
				if (targetDistance > 3.0f)
					priority = SOUND_PRIORITY_TYPE.MEDIUM;
				
				vecObjectToHear = IsHearSomething(priority);
				
								
				if (vecObjectToHear != Vector3.zero)
				{
					float fDist = Vector3.Distance(vecObjectToHear, transform.position);
					// A sound more than 1.5 units closer than the target replaces it as the threat
					// and resets the plan.
					if (fDist < targetDistance && Mathf.Abs(fDist-targetDistance) > 1.5f)
					{						
						targetEnemy = null;
						vecThreat = vecObjectToHear;
						ResetAi();
					}
				}		
			}

			if (vecThreat != Vector3.zero)
				hearTime = Time.time + 2.0f;
			else
				hearTime = Time.time + 0.5f;
			
		}
		else if ((aiTask.type == Task.TASK_IDLE) || (aiTask.type == Task.TASK_MOVE_TO_POSITION))
		{
			if (hearTime < Time.time) {
				vecObjectToHear = IsHearSomething(SOUND_PRIORITY_TYPE.LOW);
				
								
				// Где-то есть шум, отправляемся туда.
				if (vecObjectToHear != Vector3.zero)
				{
					vecThreat = vecObjectToHear;
					hearTime = Time.time + 2.0f;
				}
				else
					hearTime = Time.time + 0.5f;
	
			}
		}
		
		bool bVecThreat = false;
		// New decisions are made only from the idle task, off ragdoll, after the attack cooldown.
		if (aiTask.type == Task.TASK_IDLE && 
			!player.IsOnRagdoll() &&
			attackTime < Time.time) {
			
			if (targetEnemy != null) {
				// When CheckCombat commits to an attack, dodge or defense, nothing else is planned
				// this frame.
				if (CheckCombat(targetEnemy != null)) 
				{
					
				} else {
						
					float fFinalRange 	=	Utils.AI_DISTANCE_CLOSE;					
					float fDist2 		= 	Vector3.Distance(transform.position, targetEnemy.transform.position);
						
					// Within 5 units, IsCanHitTeammate returning true means it has already queued
					// a sidestep around an AI player in the way.
					if (fDist2 < 5f && IsCanHitTeammate())
					{
						
					}
					else
					{
						// Random engage distance: if the target is farther than it, the bot
						// navigates to the ground under the target, arriving at fRand minus the
						// offset, then turns to face it.
						float fRand 		= Random.Range(fFinalRange, Utils.AI_DISTANCE_FAR);
						
						
						// Если слишком далеко от цели - нужно приблизиться
						if (fDist2 > fRand) {
                            Vector3 vecPosition = CalculatePositionForMovingDistance(targetEnemy.transform.position);
                            if (vecPosition != Vector3.zero)
                            {
                                int condition = Task.CONDITION_ENEMY_IS_NEAR|Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR;
                                AddTask(Task.TASK_MOVE_TO_ENEMY, vecPosition, Utils.DIR_FORWARD, fRand - Utils.AI_DISTANCE_OFFSET, condition, 0, 0.0f);
                                AddTask(Task.TASK_LOOK_TO_ENEMY, Vector3.zero, 0, 0, Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR, 0, 0.0f);
                                TaskEnd();
                            }
                        }
						else
						{
							// Вблизь противника нет опасных объектов.
							if (!targetEnemy.IsOnRagdoll() && CheckMoveForward())
							{
                                AddTask(Task.TASK_LOOK_TO_VECTOR, targetEnemy.transform.position, 0, 0, 0, 0, 0.0f);
								AddTask(Task.TASK_MOVE_TO_DIR, transform.position, Utils.DIR_FORWARD, Utils.AI_DISTANCE_CLOSE,
							        	Task.CONDITION_CHECK_MOVING_COLLISIONS | Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR, 0, 0.0f);
								TaskEnd();
								
							}
						}
						
					}

				}				
			} else {
				Vector3 vecPos = transform.position;
				// Look-around: the bot faces the threat, then a direction rotated by -30 degrees,
				// then one rotated a further 60 degrees, waiting 0.8 to 1.5 s before each extra
				// look; all of it ends when an enemy is found.
				if (vecThreat != Vector3.zero) {
					// Back... who i heard...
					AddTask(Task.TASK_LOOK_TO_VECTOR, vecThreat, 0, 0, Task.CONDITION_ENEMY_FOUND, 0, 0.0f);
					Vector3 lookDir = vecThreat-vecPos;
					lookDir = Utils.RotateVector2D(lookDir, -30f);				
					
					AddTask(Task.TASK_LOOK_TO_VECTOR, vecPos+lookDir, 0, 0, Task.CONDITION_ENEMY_FOUND, 0, Random.Range(0.8f, 1.5f));
					lookDir = Utils.RotateVector2D(lookDir, 60f);
					AddTask(Task.TASK_LOOK_TO_VECTOR, vecPos+lookDir, 0, 0, Task.CONDITION_ENEMY_FOUND, 0, Random.Range(0.8f, 1.5f));
					
					TaskEnd();
					bVecThreat = true;
				} else if (lastSeenEnemy != null) {
                    AddTask(Task.TASK_MOVE_TO_POSITION, lastSeenEnemy.aiLastSeenPosition, Utils.DIR_FORWARD, Utils.NEAR_POSITION_RANGE, Task.CONDITION_ENEMY_FOUND | Task.CONDITION_HEAR_SOUND, 0, 0.0f);
					TaskEnd();
					// The last-seen point is cleared so it is visited only once.
					lastSeenEnemy.aiLastSeenPosition = Vector3.zero;
					lastSeenEnemy.aiLastSeenTime = 0;
				}
			}
		}
		
		// The threat is dropped once a target exists or a look-around was queued for it.
		if (targetEnemy != null || bVecThreat == true)
		{
			vecThreat = Vector3.zero;
		}
	}

    Vector3 CalculatePositionForMovingDistance(Vector3 position)
    {
        // Casts from 0.75 above the point along the bot's own down axis for AI_DANGER_HEIGHT,
        // ignoring sight-ignore layers; it returns the ground hit or Vector3.zero, which callers
        // read as no position.
        int layer_mask = ~Utils.SIGHT_IGNORE_LAYERS;
        position = position + new Vector3(0, 0.75f, 0);
        RaycastHit hit;
        if (Physics.Linecast(position, position + -transform.up * Utils.AI_DANGER_HEIGHT, out hit, layer_mask))
        {
            return hit.point;
        }
        return Vector3.zero;
    }
	/**
	 * @purpose Поворот игрока лицом к цели.
	 */
	bool RotateToVector(Vector3 vecTarget)
	{
		// Aiming happens on the bot's own height plane, so the pitch is never changed.
		vecTarget.y 		= transform.position.y;		
		Vector3 relEnemyPos = vecTarget - transform.position;
		relEnemyPos.Normalize();
		
		// Returns false once the target is inside the view cone; look tasks end on that result.
		if (Utils.FInViewCone(transform.position, transform.forward, vecTarget, Utils.AI_TARGET_LOOK_RANGE))
		{
			return false;
		}
		
		// Turns at most the agent's angularSpeed in degrees per second, so an angularSpeed of 120
		// at 0.02 s per frame gives 2.4 degrees a frame.
		Vector3 newDirection = Vector3.RotateTowards(transform.forward, relEnemyPos, agent.angularSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
		newDirection = newDirection.normalized;
		transform.LookAt(transform.position + newDirection);
		
		return true;
	}

	float GetDistanceToEnemy()
	{
		if (targetEnemy == null)
		{
			// Returns 0 with no target, which CheckCondition treats as in reach and Defend treats
			// as no target.
			return 0f;
		}
		return Vector3.Distance(targetEnemy.transform.position, transform.position);
	}

	void CalcAttackDistance() {
	}
	
	void FillMovingAttacksIndexList()
	{
	}
	
	/// <summary>
	/// Queues at the tail without touching the current head. move_dir is stored only for the types
	/// handled below and keys only for key presses; the name is what GetCurrentTaskInfo reports.
	/// </summary>
	protected void AddTask(int type, Vector3 vecDest, int move_dir, float value1, int condition, int keys, float start_time) {
		
		Task task = new Task();
		
		task.type 			= type;
		task.name 			= "Unknown";
		task.start_time 	= start_time;
		task.timer_started  = false;
		task.condition 		= condition;
		task.position 		= vecDest;
		task.state 			= 0;
		task.value1 		= value1;
		
		if (task.type == Task.TASK_IDLE) {
			task.name = "Idle";
		} else if (task.type == Task.TASK_MOVE_TO_ENEMY) {
			task.name 		= "MoveToEnemy";
			task.move_dir 	= move_dir;
		} else if (task.type == Task.TASK_PRESS_KEY) {
			task.move_dir 	= move_dir;
			task.name 		= string.Format("PressedKey: {0}",keys);
			task.keys 		= keys;
		} else if (task.type == Task.TASK_WAIT) {
			task.name 		= "Wait";
			task.value1 	= value1;
		} else if (task.type == Task.TASK_MOVE_TO_POSITION) {
			if (move_dir == Utils.DIR_FORWARD) {
				task.name = string.Format("MoveToPosition: Forward. Distance: {0}", value1);
			} else if (move_dir == Utils.DIR_BACKWARD) {
				task.name = string.Format("MoveToPosition: Backward. Distance: {0}", value1);
			} else {
				task.name = string.Format("MoveToPosition: Unknown!");
			}
			task.move_dir = move_dir;
		} else if (task.type == Task.TASK_LOOK_TO_VECTOR) {
			task.name = "Look to vector: "+vecDest;
		} else if (task.type == Task.TASK_LOOK_TO_ENEMY) {
			task.name = "Look to enemy: ";
		} else if (task.type == Task.TASK_MOVE_TO_DIR) {
			task.name 		= "Move to dir: " + move_dir;
			task.move_dir 	= move_dir;
		} else if (task.type == Task.TASK_DODGE) {
			// Each new dodge task re-arms the single dodge press.
			dodgeButtonPressed = false;
			task.name 		= "Dodge to dir: " + move_dir;
			task.move_dir 	= move_dir;
		}
		
		taskQueue.Enqueue(task);
	}
	
	void PrepareCurrentTask()
	{
		Task task = GetFirstTask();
		
		// navigation tasks clear the path flag and start the agent, which sets the destination at
		// once.
		if (IsNavigationTask())
		{
			calculatePath = false;
			StartNavigation();
		}
		else if (task.type == Task.TASK_MOVE_TO_DIR)
		{
		}
	}
	
	bool IsNavigationTask()
	{
		Task task = GetFirstTask();
		return task.type == Task.TASK_MOVE_TO_ENEMY || task.type == Task.TASK_MOVE_TO_POSITION;
	}
	
	/// <summary>
	/// Dequeues the head and stops the agent if the head was a navigation task. Calling it right
	/// after queuing a plan removes the old head, which is usually idle, so the plan begins.
	/// </summary>
	public void TaskEnd() {
        if (taskQueue.Count > 0)
        {
            Task task = (Task)taskQueue.Peek(); 
            if (task != null)
            {
                if (task.type != Task.TASK_IDLE)
                {
                    if (task.type == Task.TASK_MOVE_TO_POSITION || task.type == Task.TASK_MOVE_TO_ENEMY)
                    {
                        StopNavigation();
                    }
                }
            }
            taskQueue.Dequeue();
        }
				
		// An empty queue always gets a fresh idle task.
		if (taskQueue.Count == 0)
		{
			AddTask(Task.TASK_IDLE, Vector3.zero, Utils.DIR_FORWARD, 0, Task.CONDITION_NONE, 0, 0);				
		}
	}
	
	public void ClearAllTasks() {
		// Leaves the queue empty; ResetAi re-adds an idle task straight after.
		taskQueue.Clear();
		StopNavigation();
	}
	
	public int GetTaskCount() {
		return taskQueue.Count;
	}
	
	public void ResetAi() {
		if (taskQueue.Count > 0)
		{
			Task task = GetFirstTask();
			// Only a non-idle head triggers a reset; with an idle head, any tasks queued behind it
			// stay.
			if (task != null && task.type != Task.TASK_IDLE) {
				ClearAllTasks();
				AddTask(Task.TASK_IDLE, Vector3.zero, Utils.DIR_FORWARD, 0, Task.CONDITION_NONE, 0, 0);				
			}
		}
	}
	
	public Task GetFirstTask() {
		if (taskQueue.Count > 0) {
			return (Task)taskQueue.Peek();
		}
		return null;
	}
	
	void CheckTasks() {
		Task task = GetFirstTask();
		
		if (task.type == Task.TASK_IDLE)
		{
		} else if (task.type == Task.TASK_MOVE_TO_ENEMY || task.type == Task.TASK_MOVE_TO_POSITION) {
			// A zero position means no ground point was found, so the move is abandoned.
			if (task.position == Vector3.zero)
			{
				TaskEnd();
				return;
			}
			
			// Поиск пути до цели 

			if (!calculatePath) {
				CalculatePath();
			}
			
			// Stale or invalid paths end the move instead of waiting on them.
			if (agent.isPathStale)
			{							
				TaskEnd();
				return;
			}			
		
			if (agent.pathStatus == NavMeshPathStatus.PathInvalid)
			{
				TaskEnd();
				return;
			}

			float fDistance = Vector3.Distance(transform.position, task.position);			
			
			// Мы пришли
			if (fDistance < task.value1) {
				TaskEnd();
			} else if (task.type == Task.TASK_MOVE_TO_ENEMY && targetEnemy != null && Vector3.Distance(targetEnemy.transform.position, task.position) > 5.0f)
			{
				calculatePath = false;
                Vector3 vecPosition = CalculatePositionForMovingDistance(targetEnemy.transform.position);
                if (vecPosition != Vector3.zero)
                {
                    task.position = vecPosition;
                }
                else
                    TaskEnd();
			}
		}
		else if (task.type == Task.TASK_PRESS_KEY) 
		{
		}
		else if (task.type == Task.TASK_WAIT) 
		{
			TaskEnd();
		}
		else if (task.type == Task.TASK_LOOK_TO_VECTOR) 
		{
			if (!RotateToVector(task.position))
				TaskEnd();
		}
		else if (task.type == Task.TASK_LOOK_TO_ENEMY) 
		{
			if (targetEnemy != null) {
				if (!RotateToVector(targetEnemy.transform.position))
					TaskEnd();
			} else {
				TaskEnd();
			}
		} else if (task.type == Task.TASK_MOVE_TO_DIR) {
			
			if (targetEnemy != null) {
				RotateToVector(targetEnemy.transform.position);
			} 

			// Moving forward ends at melee reach or when the target is beyond the far distance;
			// with no target the distance is 0, so it ends at once.
			if (task.move_dir == Utils.DIR_FORWARD) {
				
				float dist = GetDistanceToEnemy();
				if (dist <= maxAttackDistance) {
					TaskEnd();
				} else if (dist > Utils.AI_DISTANCE_FAR) {
					TaskEnd();
				}
				
			} else {
				// Sideways and backward moves end after value1 units on the ground plane from
				// task.position, which callers set to the bot's position when queuing the task.
				float fDist = Utils.Distance2D(transform.position, task.position);
				if (fDist >= task.value1) {
					TaskEnd();
				}
			}
		} else if (task.type == Task.TASK_DODGE) {
			
			if (targetEnemy != null) {
				RotateToVector(targetEnemy.transform.position);
			} 
			
			// A dodge ends only after its press was reported and both the dodge and roll
			// animations have finished.
			if (dodgeButtonPressed && !player.IsDodgeAnimationPlaying() && !player.IsRolling()) {
				TaskEnd();
			}
		}
	}
	
	public string GetCurrentTaskInfo()
	{
		Task task = GetFirstTask();
		if (task != null)
		{
			return task.name;
		}
		
		return string.Empty;
	}
	
	public virtual void CheckCondition() {
		Task task = GetFirstTask();
		
		// AI Logic		
		float fDist = GetDistanceToEnemy();
		
		if (task != null)
		{
			if ((task.condition & Task.CONDITION_ENEMY_IS_NEAR) != 0)
			{
				// Hit range!
				if (fDist < maxAttackDistance)
				{
					TaskEnd();
				}
			}
			
			if ((task.condition & Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR) != 0)
			{
				if (targetEnemy == null || targetEnemy.IsDead())
				{
					TaskEnd();				
				}
			}
			
			// Whatever the task's flags, a target whose action plays backward marks the hit as
			// blocked and resets the plan.
			if (targetEnemy != null && targetEnemy.IsActionPlayingBackward())
			{
				lastHitBlocked = true;
				ResetAi();
			}

			if ((task.condition & Task.CONDITION_CHECK_MOVING_COLLISIONS) != 0)
			{
				// The sensor matching the task's direction is checked; a collision there resets
				// the plan.
				if (task.move_dir == Utils.DIR_LEFT)
				{
					if (sensorMoveLeft != null && sensorMoveLeft.IsHaveCollisions())
					{				
						ResetAi();
					}					
				}
				else if (task.move_dir == Utils.DIR_RIGHT)
				{
					if (sensorMoveRight != null && sensorMoveRight.IsHaveCollisions())
					{				
						ResetAi();
					}			
				}
				else if (task.move_dir == Utils.DIR_BACKWARD)
				{					
					if (sensorMoveBackward != null && sensorMoveBackward.IsHaveCollisions())
					{
						ResetAi();					
					}
				}
				else if (task.move_dir == Utils.DIR_FORWARD)
				{
					if (sensorMoveForward != null && sensorMoveForward.IsHaveCollisions())
					{
						ResetAi();						
					}
				}			
			}
			
			if ((task.condition & Task.CONDITION_ENEMY_FOUND) != 0)
			{
				if (targetEnemy != null)
				{
					TaskEnd();
				}
			}
			
			if ((task.condition & Task.CONDITION_JUMP_ATTACK) != 0)
			{
				// Jump attacks move from state 1 to 2 once a live target is within 2.4 units.
				if (task.state == 1 && targetEnemy != null && !targetEnemy.IsDead() && fDist < 2.4f)
				{
					task.state = 2;
				}
			}

			if ((task.condition & Task.CONDITION_HEAR_SOUND) != 0)
			{
				if (vecObjectToHear != Vector3.zero)
				{
					TaskEnd();
				}				
			}
		}
	}
	
	/// <summary>
	/// Returns true when the bot has committed to something: a dodge, an attack, a defense, or a
	/// sidestep around an AI player in the way. The checks run in this order: busy state, dodge,
	/// attack roll, defend roll.
	/// </summary>
	protected virtual bool CheckCombat(bool bOnlyAttack) {
		int aiPercent = 0;
		int level_percent = 0;
		int levelRnd = 0;	
        float fDist = 0;
        bool flag = false;
        int m_difficulty = 0;
        


        // Busy animations, being airborne, or an unavailable target mean no combat decision.
        if (player.IsActionAnimationPlaying() || player.IsDangerActionRunning() || player.IsDodgeAnimationPlaying() || targetEnemy == null || targetEnemy.IsDead()
            || targetEnemy.IsOnRagdoll() || !player.GetMotor().grounded || player.IsActionPlayingBackward() || player.IsPlayingAnimationCrossFade()
            || flag)
        {
            return false;
        }

        fDist = GetDistanceToEnemy();
        m_difficulty = (int) @global.gameController.GetUserLevel();

        // Dodging needs user level 3 or more, the target within reach, its danger attack started
        // and the bot in its sight. The 1.5 to 5 s cooldown is set even when no dodge follows.
        if (dodgeTime < Time.time && m_difficulty >= 3 && fDist < maxAttackDistance &&
                   targetEnemy.IsDangerAttackStarted() && targetEnemy.IsInSight(player))
		{
            dodgeTime = Time.time + Random.Range(1.5f, 5f);

            // At levels 3 to 5, Random.Range(0,5) > 2 holds for 3 and 4, a 40% chance; above 5 the
            // bot always tries.
            if ((m_difficulty <= 5 && Random.Range(0, 5) > 2) || m_difficulty > 5)
            {
                int dir = Utils.DIR_LEFT;

                bool canMove = CheckCircleStrafe(dir);

                if (!canMove)
                {
                    dir = Utils.DIR_RIGHT;
                    canMove = CheckCircleStrafe(dir);
                }

                if (!canMove)
                {
                    dir = Utils.DIR_BACKWARD;
                    canMove = CheckMoveBackward();
                }

                if (canMove)
                {
                    AddTask(Task.TASK_DODGE, Vector3.zero, dir, Utils.NEAR_POSITION_RANGE, 0, 0, 0);
                    TaskEnd();
                    // Clearing the cooldown lets the bot decide again as soon as the dodge
                    // finishes.
                    attackTime = 0;
                    return true;
                }
            }
		}
		attackIndexList.Clear();

		FillActiveAttackList();

		// На уровне можно атаковать
		if (attackIndexList.Count > 0 && !targetEnemy.IsOnRagdoll()) {
					
			// Odds are set by level band. At AILevel 100, level_percent falls in 40..49 (integer
			// Range excludes the max) and levelRnd starts at 100.
			if ((int)AILevel < 15)
			{
				level_percent 	= Random.Range(10, 45);
				levelRnd 		= 70;
			}
			else if ((int)AILevel < 70)
			{
				level_percent 	= Random.Range(30, 45);
				levelRnd 		= 70;
			}
			else
			{
				level_percent 	= Random.Range(40, 50);
				levelRnd 		= (int)AILevel;
			}
			
			
			levelRnd 		= ApplyAttackRnd(levelRnd);
			
			// With level_percent 42 and levelRnd 145, aiPercent falls in 42..144 and attacks when
			// it beats a threshold of 40..69. A levelRnd of 10 from ApplyAttackRnd never exceeds
			// level_percent, so attacks are skipped.
			if (level_percent < levelRnd)
			{
				aiPercent = Random.Range(level_percent, levelRnd);
				
				if (aiPercent > Random.Range(40, 70)) {
		
					if (IsCanHitTeammate())
						return true;
					
					// Attack queues a look and key presses, then TaskEnd drops the idle head to
					// start them.
					ANIM index = GetRandomAttack();					
					Attack(index);
					TaskEnd();					
					return true;
				}	
			}
		}
		

		Task aiTask = GetFirstTask();
		
		if (aiTask != null && aiTask.type == Task.TASK_IDLE) {

			int percent = Random.Range(10, 30);
			
			bool enemyStrike 	= targetEnemy.IsDangerActionRunning();
			// Despite its name, this reads this bot's own shield.
			bool enemyShield 	= player.IsShieldArmed();
			bool enemyInSight 	= targetEnemy.IsInSight(player);
			
			if (defendTime < Time.time)
			{
				// Example: base 20, health below 45 adds 30, close range with the enemy striking
				// adds 70, giving 120, which beats percent2's 10..79 every time; out of sight
				// subtracts 80, leaving 40.
				if (player.GetHealth() < 45) {
					percent = percent + 30;
				} 
				
				if (enemyShield) {
					percent = percent + Random.Range(10, 40);
				}
						
				if (fDist <= Utils.AI_DISTANCE_CLOSE) {
					if (enemyStrike) {
						percent = percent + 70;			
					} else {
						percent = percent + 40;
					}				
				} else if (fDist <= Utils.AI_DISTANCE_NEAR) {
					if (enemyStrike) {
						percent = percent + 70;
					} else {
						percent = percent + 40;
					}
				} else if (fDist <= Utils.AI_DISTANCE_FAR) {
					if (Random.Range(0, 2) == 0) {
						percent = percent + 30;
					}
				} else {
					// Beyond the far distance, the earlier additions are replaced with 10.
					percent = 10;
				}			
				
				
				if (!enemyInSight)
				{
					percent = percent - 80;
				}
								
				// Above level 35, a blocked attack of our own forces 100, a sure defense, and a
				// blocked enemy hit forces 0, no defense, plus an attack delay of 0.5 s on the
				// master or offline and 1 s otherwise.
				if (AILevel > 35)
				{
					// Нас просто заблокировали атакой.
					if (lastAttackBlocked)
					{
						percent = 100;
					}
					// Мы просто заблокировали атакой.
					else if (lastHitBlocked)
					{	
						percent = 0;
						if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
						{
							attackTime = Time.time + 0.5f;
						}
						else
						{
							attackTime = Time.time + 1f;
						}
					}				
				}

				// В любом случае - может заблокировать.
				int percent2 = Random.Range(10, 80);				
				
				lastHitBlocked = false;
				
				if (percent2 < percent)
				{
					bool defended = Defend();
					if (defended)
					{
						// A successful defense sets a cooldown of 0.4 to 1 s; a failed attempt
						// retries sooner, after 0.1 to 0.4 s.
						defendTime 			= Time.time + Random.Range(0.4f, 1f);
						lastAttackBlocked 	= false;
						takeDamage			= false;
						return true;
					}
					defendTime = Time.time + Random.Range(0.1f, 0.4f);					
					
				}

				// Both flags are consumed by every defend roll, whether or not the defense
				// happened.
				lastAttackBlocked 	= false;	
				takeDamage			= false;
				
			}

		}

		return false;
	}
	
	bool IsCanHitTeammate()
	{
		// Applies only in the against-bots mode.
		if (targetEnemy == null || @global.networkController.gameMode != GAME_MODE.AGAINST_BOTS)
			return false;		
		
		int layer_mask = ~Utils.WEAPON_HIT_IGNORE_LAYERS;
				
		RaycastHit hit;
		Vector3 direction = targetEnemy.transform.position-transform.position; 		
		// The ray starts 0.5 above the bot and stops 0.5 short of the target.
		float fMagnitude = direction.magnitude-0.5f;
		
		direction.Normalize();
		
		Ray ray = new Ray(transform.position + new Vector3(0,0.5f,0), direction);

		
		
		if (Physics.Raycast(ray, out hit, fMagnitude, layer_mask))
		{	
			GameObject gameObject 	= hit.collider.gameObject;
			int layer 				= gameObject.layer;
			if ((layer == Utils.PLAYER_LAYER) || (layer == Utils.BODY_PART_LAYER)) {
				// This local player is the MonoPlayer on the object hit, not this bot.
				MonoPlayer player 	= gameObject.GetComponent<MonoPlayer>();	
				
				if (player.IsAI()) {
					// Left and right are tried in random order.
					int [] vecPoss = new int [2];
					
					int rand = Random.Range(0, 2);
					
					vecPoss[rand] = Utils.DIR_RIGHT;
					
					if (rand == 0) vecPoss[1] = Utils.DIR_LEFT;
					else vecPoss[0] = Utils.DIR_LEFT;
									
					for(int level = 0; level < 2; level ++)
					{
						bool canMove = CheckCircleStrafe(vecPoss[level]);
						
						if (canMove)
						{
							// Five times in six the bot strafes a random distance; otherwise it
							// dodges in that direction.
							if (Random.Range(0, 6) > 0) {
								AddTask(Task.TASK_MOVE_TO_DIR, transform.position, vecPoss[level], Random.Range(Utils.AI_STRAFE_DISTANCE_MIN+1, Utils.AI_STRAFE_DISTANCE_MAX+2), 
							        Task.CONDITION_CHECK_MOVING_COLLISIONS | Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR | Task.CONDITION_HIT_BLOCKED, 0, 0);
							} else {
								AddTask(Task.TASK_DODGE, Vector3.zero, vecPoss[level], Utils.NEAR_POSITION_RANGE, 0, 0, 0);
							}
							
							TaskEnd();
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true when a defensive plan was queued, by either dodging, stepping back or strafing,
	/// tried in that order.
	/// </summary>
	bool Defend()
	{
		if (targetEnemy == null)
			return false;

		int [] vecPoss 				= new int [2];
		int backDir 				= 0;
		// Values 0..9 normally, or 0..6 below 30 health. A value under 5 adds a wait after
		// stepping back, a 50% chance or about 71% when hurt.
		int defBackChance 			= UnityEngine.Random.Range(0, 10);
		
		if (player.GetHealth() < 30)
			defBackChance 			= UnityEngine.Random.Range(0, 7);	
		
		backDir = Random.Range(0, 2);
					
		vecPoss[backDir] 			= Utils.DIR_RIGHT;
		
		if (backDir == 0) vecPoss[1] = Utils.DIR_LEFT; 
		else vecPoss[0] = Utils.DIR_LEFT;
		
		float targetDistance 		= GetDistanceToEnemy();
		
		if (targetDistance == 0) return false;
		
		bool bCloseToEnemy = targetDistance < Utils.AI_DISTANCE_CLOSE;
		bool isNearPosition = targetDistance < Utils.AI_DISTANCE_FAR;
		// Evasive dodges are considered after taking damage, or below half health within the far
		// distance (&& binds tighter than ||).
		if (takeDamage || 
			player.GetHealth() < (player.GetStartHealth()/2) && isNearPosition
			 ) {
			
			// Passes with 4 in 20 above level 80, or else with 9 in 20.
			if (((int)AILevel > 80 && Random.Range(0, 20) > 15) || Random.Range(0, 20) > 10) {
				
				// 9 in 20 of those dodge straight back, with no sensor check.
				if (Random.Range(0, 20) > 10) {
					AddTask(Task.TASK_DODGE, Vector3.zero, Utils.DIR_BACKWARD, Utils.NEAR_POSITION_RANGE, 0, 0, 0);
					TaskEnd();
					return true;
				}
				
				for(int level = 0; level < 2; level ++)
				{
					bool canMove = CheckCircleStrafe(vecPoss[level]);
					
					if (canMove)
					{
						AddTask(Task.TASK_DODGE, Vector3.zero, vecPoss[level], Utils.NEAR_POSITION_RANGE, 0, 0, 0);
						TaskEnd();
						return true;
					}
				}
			}			
		}

		// Дедя назад!
		if ((UnityEngine.Random.Range(0, 20) <= 10) || targetEnemy.IsOnRagdoll() ||
				((takeDamage || lastAttackBlocked) && bCloseToEnemy))
		{
			
			if (CheckMoveBackward())
			{
				AddTask(Task.TASK_LOOK_TO_VECTOR, targetEnemy.transform.position, 0, 0, 0, 0, 0);
				AddTask(Task.TASK_MOVE_TO_DIR, transform.position, Utils.DIR_BACKWARD,
							Random.Range(Utils.AI_STRAFE_DISTANCE_MIN, Utils.AI_DISTANCE_CLOSE),
							Task.CONDITION_CHECK_MOVING_COLLISIONS | Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR | Task.CONDITION_HIT_BLOCKED, 0, 0);
				
				if (defBackChance < 5) {
					// The wait ends early when the enemy comes into reach.
					AddTask(Task.TASK_WAIT, Vector3.zero, 0, 0,  Task.CONDITION_ENEMY_IS_NEAR | Task.CONDITION_HIT_BLOCKED, 0, UnityEngine.Random.Range(1.0f, 2.0f));
				}
				
				
				TaskEnd();
				return true;
			}
		}
		
		// Falls back to a strafe in the first free side direction.
		for(int level = 0; level < 2; level ++)
		{
			bool canMove = CheckCircleStrafe(vecPoss[level]);
			
			if (canMove)
			{
                    AddTask(Task.TASK_LOOK_TO_VECTOR, targetEnemy.transform.position, 0, 0, 0, 0, 0);
					AddTask(Task.TASK_MOVE_TO_DIR, transform.position, vecPoss[level], Random.Range(Utils.AI_STRAFE_DISTANCE_MIN, Utils.AI_STRAFE_DISTANCE_MAX), 
						Task.CONDITION_CHECK_MOVING_COLLISIONS | Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR | Task.CONDITION_HIT_BLOCKED , 0, 0);
					TaskEnd();
					return true;
				
				
			}
		}
		
			
		return false;
	}
	
	/// <summary>
	/// Only the forward sensor's collisions are checked, with no downward line test as for the
	/// other directions.
	/// </summary>
	bool CheckMoveForward()
	{
		if (sensorMoveForward == null)
		{
			return false;
		}
		
		if (sensorMoveForward.IsHaveCollisions())
		{
			return false;
		}		
		
		return true;
	}
	
	/// <summary>
	/// Returns true when the line hits anything on a non-ignored layer.
	/// </summary>
	bool SightLineCast(Vector3 start, Vector3 end)
	{
	    int layer_mask = ~Utils.SIGHT_IGNORE_LAYERS;
		RaycastHit hit;
		if (!Physics.Linecast(start, end, out hit, layer_mask))
		{
			return false;
		}
		
		return true;
	}
	
	bool CheckMoveBackward()
	{
		if (sensorMoveBackward == null)
		{
			return false;
		}
		
		if (sensorMoveBackward.IsHaveCollisions())
		{
			return false;
		}		
		
		Vector3 vecPos = sensorMoveBackward.transform.position;
		// Refuses when a 0.5-unit downward line from the sensor hits something.
		if (SightLineCast(vecPos, vecPos + new Vector3(0, -0.5f, 0)))
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Only left and right are handled; any other direction returns false.
	/// </summary>
	bool CheckCircleStrafe(int dir)
	{
		if (dir == Utils.DIR_LEFT)
		{
			if (sensorMoveLeft == null)
			{
				return false;
			}
			
			if (sensorMoveLeft.IsHaveCollisions())
			{
				return false;
			}

			Vector3 vecPos = sensorMoveLeft.transform.position;
			if (SightLineCast(vecPos, vecPos + new Vector3(0, -0.5f, 0)))
			{
				return false;
			}
						
			return true;
		}
		else if (dir == Utils.DIR_RIGHT)
		{			
			if (sensorMoveRight == null)
			{
				return false;
			}
			
			if (sensorMoveRight.IsHaveCollisions())
			{
				return false;
			}
			
			Vector3 vecPos = sensorMoveRight.transform.position;
			if (SightLineCast(vecPos, vecPos + new Vector3(0, -0.5f, 0)))
			{
				return false;
			}
						
			return true;
		}
		
		return false;
	}
	
	bool IsFreeMove()
	{
		Task task = GetFirstTask();
		if (task.type == Task.TASK_MOVE_TO_DIR)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Example: 100 plus 45 within reach gives 145, minus 7 below 15 health gives 138, minus 15
	/// against a facing shield gives 123.
	/// </summary>
	int ApplyAttackRnd(int maxRnd)
	{
		if (targetEnemy == null)
		{
			return 0;
		}
		
		bool isInSight 			= targetEnemy.IsInSight(player);
		float targetDistance 	= Vector3.Distance(targetEnemy.transform.position, transform.position);
		if (targetDistance < maxAttackDistance)
		{
			maxRnd = maxRnd + Random.Range(30, 60);
		}

		if (player.GetHealth() < 15)
		{
			maxRnd = maxRnd - Random.Range(5, 10);
		}

		if (targetEnemy.IsShieldOn() && isInSight)
		{
			maxRnd = maxRnd - Random.Range(10, 20);
		}
		
		
		if (lastAttackBlocked || takeDamage)
		{ 
			// After being blocked or hit, the odds drop to 10 and the defend cooldown is cleared
			// so a defense can be rolled now.
			maxRnd = 10;
			defendTime = 0;
		}
		
		return maxRnd;
	}
	
	protected virtual void Attack(ANIM attackAnim) {
		
		ACTION_DATA action 		= player.FindActionDataById(attackAnim);
		
		float timer 			= 0.0f;
		comboOnce = false;
        AddTask(Task.TASK_LOOK_TO_VECTOR, targetEnemy.transform.position, 0, 0, 0, 0, 0);
		
		// One key-press task per action key with delays of 0, 0.05, 0.10 and so on; each delay
		// counts from when that task reaches the head.
		for(int index = 0; index < action.keyList.Length; index ++) {
			int key = action.keyList[index];
			AddTask(Task.TASK_PRESS_KEY, Vector3.zero, Utils.DIR_FORWARD, 0, Task.CONDITION_TARGET_ENEMY_IS_DISAPPEAR, key, timer);
			timer += 0.05f;
		}
			
		// Above level 15 the next decision comes after 0.35 to 0.6 s; otherwise after 1.5 to 2.5
		// s.
		if ((int)AILevel > 15)
		{
			attackTime = Time.time + Random.Range(0.35f, 0.6f);
		}
		else
		{
			attackTime = Time.time + Random.Range(1.5f, 2.5f);
		}
		
	}
	
	ANIM GetRandomAttack()
	{
        // The list holds boxed ints and must not be empty; CheckCombat checks its count first.
        return (ANIM)(int)attackIndexList[Random.Range(0, attackIndexList.Count)];
	}
	
	protected virtual void FillActiveAttackList()
	{
		Hashtable actionMap 		= player.GetActionMap();
		float targetDistance 		= Vector3.Distance(targetEnemy.transform.position, transform.position);
		
		// Keeps only non-combo, damaging actions not limited to running, whose range exceeds the
		// current distance to the target.
		foreach(ACTION_DATA action in actionMap.Values) {
			
			if (!action.combo && action.takeDamage && !action.whenRun)
			{
				if ( targetDistance < action.range )
				{
					attackIndexList.Add((int)action.animation.id);
				}
			}
		}	
	}
	
	public float GetAttackDistance()
	{
		return maxAttackDistance;
	}
	
	MonoPlayer AddInMemory(MonoPlayer playerEnemy)
	{		
		// Repeated calls return the same entry without resetting its last-seen data.
		MonoPlayer playerTarget  = FindInMemory(playerEnemy);
		if (playerTarget != null) return playerTarget;

		playerTarget = playerEnemy;
		playerTarget.aiLastSeenTime 		= 0;
		playerTarget.aiLastSeenPosition 	= Vector3.zero;
		enemyFromMemory.Add(playerTarget);
		return playerTarget;
	}
	
	MonoPlayer FindInMemory(MonoPlayer playerTarget)
	{
		foreach(MonoPlayer playerTargetData in enemyFromMemory)
		{
			if (playerTargetData == playerTarget)
			{
				return playerTargetData;
			}
		}
		return null;
	}

	void RemoveFromMemory(MonoPlayer enemyData) 
	{
		// Removes the first matching entry; if the player is not in memory, nothing happens.
		int index = enemyFromMemory.IndexOf(enemyData);
		if (index >= 0) {
			enemyFromMemory.RemoveAt(index);
		}
	}
	
	public override bool IsBlockButtonPressedDown()
	{
		// Blocking is held while the shield is armed and no action, hit or crossfade is playing.
		if (targetEnemy == null || !player.IsShieldArmed() || player.IsActionPlayingBackward() ||
		    player.IsHitAnimationPlaying() || player.IsActionAnimationPlaying () || player.IsPlayingAnimationCrossFade()) {
			return false;
		}
		float distance = Vector3.Distance(transform.position, targetEnemy.transform.position);

		// The shield is raised when the target is within the far distance plus 1.5.
		if ((distance < (Utils.AI_DISTANCE_FAR + 1.5f))){ 
			return true;
		}
		
		return false;
	}

	public override void RespawnToPosition(Vector3 spawnPosition)
	{		
	}
	
	public override void EnableAi(bool state) {
		// Inverts the flag and drops any running plan back to idle.
		disableAi = !state;
		ResetAi();
	}

}
