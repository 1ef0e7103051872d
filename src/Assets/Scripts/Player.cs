/*
 * Moves a character on a NavMesh in response to pointer clicks and keeps its combat, mining and
 * equipment stats in DataManager's playerData. Click handlers pick one target (enemy, mineral or
 * interactable), set currentAction and send the agent to a stand-off point taken from the last leg
 * of a navmesh path. FixedUpdate turns the body and, once the agent halts, fires the pending
 * mining or melee animation trigger, while OnMiningEventReceiver and OnAttackEventReceiver apply
 * the hits. Coroutines started by ActivateWeaponSystem run gun auto-targeting and auto-fire, or
 * sword auto-following, and loop while isAlive. Start leaves the agent disabled, so ActivatePlayer
 * must run before the character can move.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using System.Collections;


public class Player : MonoBehaviour
{
	/// <summary>
	/// Used as the Quaternion.Lerp factor multiplied by Time.deltaTime; at a 0.02 s fixed step each
	/// call covers 30% of the remaining angle.
	/// </summary>
	private const float turnSmoothing = 15.0f;	
	/// <summary>
	/// Desired agent speed above which the body turns toward its heading; below it FixedUpdate
	/// checks for arrival instead.
	/// </summary>
	private const float turnSpeedThreshold = 0.5f;
	/// <summary>
	/// Used only as the x and z half extents of the auto-fire BoxCast, so the cast is 0.2 units
	/// wide.
	/// </summary>
	private const float stopDistanceProportion = 0.1f;
	/// <summary>
	/// Largest distance NavMesh.SamplePosition searches from a clicked point for a walkable spot.
	/// </summary>
	private const float navMeshSampleDistance = 4.0f;
	public HandsController hands;
	public Animator animator;
	public NavMeshAgent agent;
	public GameObject healParticlePrefab;
	public GameObject hitParticle;
	/// <summary>
	/// Gates every click handler and TakeDamage, and ends each coroutine loop once it turns false.
	/// </summary>
	private bool isAlive;
	private Vector3 destination;
	/// <summary>
	/// True from Start until a NoDamagePeriod finishes; TakeDamage ignores every hit while it is
	/// set.
	/// </summary>
	private bool isNoDamage;

	private EnemyLockOn enemyLockOn;
	private CameraController followingCam;
	/// <summary>
	/// Pending interaction; Stopping calls Interact on it when the agent arrives and then clears
	/// it.
	/// </summary>
	private Interactable interactable;

	/// <summary>
	/// The click handlers clear targetMineral and targetEnemy against each other, and Heading faces
	/// targetEnemy before targetMineral.
	/// </summary>
	private Mineral targetMineral;
	private Enemy targetEnemy;
	/// <summary>
	/// MINING and COMBAT_MELEE mean an animation is waiting for the agent to stop; FixedUpdate
	/// consumes them into NONE.
	/// </summary>
	private PlayerAction currentAction;

	/// <summary>
	/// Parents whose children are scanned for the closest enemy or mineral; ActivatePlayer looks
	/// them up by name and leaves them null when absent.
	/// </summary>
	private Transform enemyHolder;
	private Transform mineralHolder;
	/// <summary>
	/// Far-off point the lock-on indicator is parked at whenever no enemy is targeted.
	/// </summary>
	private Vector3 RESET_INDICATOR_POSITION = new Vector3( -1000.0f, -1000.0f, -1000.0f);

	[HideInInspector] public bool autoPlayMode;

	/// <summary>
	/// NONE marks that the pending mining or melee trigger has already fired, so it is not replayed
	/// every physics step.
	/// </summary>
	public enum PlayerAction
	{
		NORMAL,
		COMBAT_GUN,
		COMBAT_MELEE,
		MINING,
		NONE
	}


	/// <summary>
	/// Rotation is left to Heading, and the agent stays off until ActivatePlayer places the body.
	/// The weapon is re-equipped from the sword or gun slot that matches the saved weapon's type; a
	/// failed weapon lookup equips nothing, which resets all weapon stats.
	/// </summary>
	void Start()
	{
		isNoDamage = true;
		agent.updateRotation = false;
		autoPlayMode = false;
		// Disables the agent, resets the stance and lowers every held item before any equipment is
		// applied.
		DeactivatePlayer();
		isAlive = true;

		followingCam = FindObjectOfType<CameraController>();
		enemyLockOn = FindObjectOfType<EnemyLockOn>();

		ItemData weaponData = DataManager.Instance.GetItemData(DataManager.Instance.playerData.weapon);

		if(weaponData)
		{
			// A type other than SWORD falls through to the gun slot.
			if(weaponData.WeaponParam.Type.CompareTo("SWORD") == 0)
			{
				EquipWeapon(DataManager.Instance.GetItemData(DataManager.Instance.playerData.sword));
			}
			else
			{
				EquipWeapon(DataManager.Instance.GetItemData(DataManager.Instance.playerData.gun));
			}
		}
		else
		{
			EquipWeapon(null);
		}
		EquipArmor(DataManager.Instance.GetItemData(DataManager.Instance.playerData.armor));
		EquipTool(DataManager.Instance.GetItemData(DataManager.Instance.playerData.tool));
		EquipHelmet(DataManager.Instance.GetItemData(DataManager.Instance.playerData.helmet));
		EquipGem(DataManager.Instance.GetItemData(DataManager.Instance.playerData.gem));
	}


	/// <summary>
	/// Cancels auto play, finds both holders, places the body at the saved start position and gives
	/// three seconds of invulnerability.
	/// </summary>
	public void ActivatePlayer()
	{
		DeactivateAutoPlay();

		if(GameObject.Find("EnemyHolder"))
			enemyHolder = GameObject.Find("EnemyHolder").transform;
		else
			enemyHolder = null;

		if(GameObject.Find("MineralHolder"))
			mineralHolder = GameObject.Find("MineralHolder").transform;
		else
			mineralHolder = null;

		SetPlayerOnMeshField();
		followingCam.ActivatePlayerFollowingCam();
		currentAction = PlayerAction.NORMAL;
		animator.SetTrigger("ActionNormal");
		StartCoroutine("NoDamagePeriod");
	}


	/// <summary>
	/// WaitForSeconds runs on scaled time, so a paused time scale stretches the grace period.
	/// </summary>
	IEnumerator NoDamagePeriod()
	{
		isNoDamage = true;
		yield return new WaitForSeconds(3.0f);
		isNoDamage = false;
	}


	/// <summary>
	/// Stops navigation and lowers gun, sword and tool; the weapon coroutines keep running.
	/// </summary>
	public void DeactivatePlayer()
	{
		agent.enabled = false;

		currentAction = PlayerAction.NORMAL;
		animator.SetTrigger("ActionNormal");

		hands.HoldGun(false);
		hands.HoldSword(false);
		hands.HoldTool(false);
	}


	/// <summary>
	/// Spawns the particle at the position of the Player that FindObjectOfType returns and removes
	/// it after 5 seconds; hp is not changed here.
	/// </summary>
	public void Heal()
	{
		Object healParticle = Instantiate (healParticlePrefab, FindObjectOfType<Player>().transform.position, healParticlePrefab.transform.rotation);
		Destroy (healParticle, 5.0f);
	}


	/// <summary>
	/// Restores hp and restarts the weapon loops but, unlike RevivalPlayer, keeps the current
	/// targets and does not reposition or re-enable the agent.
	/// </summary>
	public void RespawnHome()
	{
		DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
		isAlive = true;

		ActivateWeaponSystem ();
	}


	/// <summary>
	/// Clears both targets before ActivatePlayer so the restarted loops begin with nothing
	/// selected, then repositions the body with a fresh invulnerability period.
	/// </summary>
	public void RevivalPlayer()
	{
		DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
		isAlive = true;
		targetMineral = null;
		targetEnemy = null;

		ActivateWeaponSystem();
		ActivatePlayer();
	}


	/// <summary>
	/// Returns early without a weapon. Running loops are stopped first, so repeated calls never
	/// stack duplicate coroutines; a GUN type gets targeting plus firing, and any other type gets
	/// following.
	/// </summary>
	private void ActivateWeaponSystem()
	{
		if(DataManager.Instance.playerData.weapon.CompareTo("UNDEFINED") == 0)
			return;

		DeactivateWeaponSystem();

		if(DataManager.Instance.GetItemData(DataManager.Instance.playerData.weapon).WeaponParam.Type.CompareTo("GUN") == 0)
		{
			StartCoroutine("ActivateAutoTargetingSystem");
			StartCoroutine("ActivateAutoFireSystem");
		}
		else
		{
			StartCoroutine("ActivateAutoFollowingSystem");
		}
	}


	/// <summary>
	/// StopCoroutine by name matches the StartCoroutine string calls; the tool is left as it is.
	/// </summary>
	private void DeactivateWeaponSystem()
	{
		StopCoroutine("ActivateAutoFollowingSystem");
		StopCoroutine("ActivateAutoTargetingSystem");
		StopCoroutine("ActivateAutoFireSystem");

		hands.HoldGun(false);
		hands.HoldSword(false);
	}


	/// <summary>
	/// The agent is off while the transform moves and is turned back on afterwards, so it binds at
	/// the new spot. With no start position found the body stays put, and destination resets to
	/// wherever it stands.
	/// </summary>
	private void SetPlayerOnMeshField()
	{
		agent.enabled = false;

		Transform targetStartPosition = StartingPosition.FindStartingPosition(DataManager.Instance.playerData.startScenePosition);

		if(targetStartPosition)
		{
			transform.position = targetStartPosition.position;
			transform.rotation = targetStartPosition.rotation;
		}
		destination = transform.position;
		agent.enabled = true;
	}
		

	/// <summary>
	/// Each frame the lock-on indicator is placed above the target, for example an enemy at y 2
	/// with enemyHeight 1.5 puts it at y 3.5.
	/// </summary>
	private void Update()
	{
		if(GameManager.isPaused)
			return;

		// 몬스터 타겟 표시 관련 --------------------------------------
		if(targetEnemy)
		{
			float height = targetEnemy.enemyHeight + targetEnemy.transform.position.y;
			Vector3 positionOffset = new Vector3(targetEnemy.transform.position.x, height, targetEnemy.transform.position.z);

			enemyLockOn.RefreshLocation(positionOffset);
		}
		else
		{
			enemyLockOn.RefreshLocation(RESET_INDICATOR_POSITION);
		}
	}


	/// <summary>
	/// Runs only while the agent is enabled, its path is ready and the character is alive.
	/// </summary>
	void FixedUpdate()
	{
		if(GameManager.isPaused)
			return;

		if(agent.enabled)
		{
			if(agent.pathPending || GameManager.isPaused || !isAlive)
				return;

			// The animator gets 0 or 1 from the stopped flag, not the real speed.
			float move = agent.isStopped ? 0f : 1f;

			animator.SetFloat("Velocity", move);

			// Turns while moving, otherwise treats reaching stoppingDistance as arrival.
			if(agent.desiredVelocity.magnitude > turnSpeedThreshold)
			{
				Heading();
			}
			else if(agent.remainingDistance <= agent.stoppingDistance) 
			{
				Stopping();
			}

			// Keeps facing an enemy while standing still; while moving with a target Heading runs
			// twice in one step.
			if(targetEnemy)
			{
				Heading();
			}

			// When stopped, the pending mining or melee trigger fires once and the action becomes
			// NONE; COMBAT_GUN is left to the auto-fire loop.
			if(move == 0.0f)
			{
				if(currentAction == PlayerAction.MINING)
				{
					animator.SetTrigger("ActionMining");
					currentAction = PlayerAction.NONE;
				}
				else if(currentAction == PlayerAction.COMBAT_MELEE)
				{
					animator.SetTrigger("ActionCombatMelee");
					currentAction = PlayerAction.NONE;
				}
			}	
		}
	}


	/// <summary>
	/// The isStopped guard makes arrival handling run once per move: hide the pointer, snap to the
	/// interaction's rotation, interact, then clear it.
	/// </summary>
	private void Stopping()
	{
		if(!agent.isStopped)
		{
			agent.isStopped = true;

			DestinationPointer.HidePointer();

			if(interactable)
			{
				transform.rotation = interactable.interactionLocation.rotation;
				interactable.Interact();
				interactable = null;
			}
		}
	}


	/// <summary>
	/// Clears every target and halts the agent without changing currentAction or the animator.
	/// </summary>
	public void StopPlayer()
	{
		targetEnemy = null;
		targetMineral = null;
		interactable = null;
		agent.isStopped = true;
	}


	/// <summary>
	/// Faces the enemy first, then the mineral, otherwise the travel direction; -(a - b) is the
	/// vector from the player to the target. Quaternion.Lerp clamps its factor to 1.
	/// </summary>
	private void Heading()
	{
		Quaternion rotation;

		if(targetEnemy)
		{
			rotation = Quaternion.LookRotation(-(transform.position - targetEnemy.transform.position));
		}
		else if(targetMineral)
		{
			rotation = Quaternion.LookRotation(-(transform.position - targetMineral.transform.position));
		}
		else
		{
			rotation = Quaternion.LookRotation(agent.desiredVelocity);
		}

		transform.rotation = Quaternion.Lerp(transform.rotation, rotation, turnSmoothing * Time.deltaTime);
	}


	/// <summary>
	/// A mineral target is always dropped, but an enemy only when no bullet is set, so a gun keeps
	/// its target and auto-fire while walking.
	/// </summary>
	public void OnGroundClick(BaseEventData data)
	{
		if(!isAlive)
			return;

		if(interactable)
			interactable = null;
		
		if(targetMineral)
		{
			targetMineral = null;
			HpBar.Instance.HideHpBar();

			if(currentAction != PlayerAction.NORMAL)
			{
				currentAction = PlayerAction.NORMAL;
				animator.SetTrigger("ActionNormal");
			}
		}
		else if(targetEnemy && DataManager.Instance.playerData.bullet.CompareTo("UNDEFINED") == 0)
		{
			targetEnemy = null;
			HpBar.Instance.HideHpBar();

			if(currentAction != PlayerAction.NORMAL)
			{
				currentAction = PlayerAction.NORMAL;
				animator.SetTrigger("ActionNormal");
			}
		}

		// Assumes the event carries pointer data; any other BaseEventData makes this cast throw.
		PointerEventData pointerData = (PointerEventData)data;

		NavMeshHit navmeshHit;

		// A click 2 units from walkable ground snaps to it; past 4 units the raw hit point goes to
		// the agent unchanged.
		if(NavMesh.SamplePosition(pointerData.pointerCurrentRaycast.worldPosition, out navmeshHit, navMeshSampleDistance, NavMesh.AllAreas))
		{
			destination = navmeshHit.position;
		}
		else
		{
			destination = pointerData.pointerCurrentRaycast.worldPosition;
		}

		agent.SetDestination(destination);
		agent.isStopped = false;
		DestinationPointer.ShowPointer(destination);
	}


	/// <summary>
	/// Needs a weapon. A set bullet means gun: walk to a firing point, or stay if already in range.
	/// Otherwise melee: approach the enemy, with the attack trigger fired later by FixedUpdate.
	/// Stance and hand changes run only when the action differs, which also re-arms COMBAT_MELEE
	/// after it was consumed into NONE.
	/// </summary>
	public void OnTargetEnemyClick(GameObject enemy)
	{
		if(!isAlive)
			return;

		if(DataManager.Instance.playerData.weapon.CompareTo("UNDEFINED") == 0)
		{
			GameManager.Instance.ShowTranslationMessage("NoWeapon");
			return;
		}

		if(interactable)
			interactable = null;

		targetMineral = null;
		// Expects the clicked object to carry an Enemy component.
		targetEnemy = enemy.GetComponent<Enemy>();

		if(DataManager.Instance.playerData.bullet.CompareTo("UNDEFINED") != 0)
		{
			if(currentAction != PlayerAction.COMBAT_GUN) 
			{
				currentAction = PlayerAction.COMBAT_GUN;
				animator.SetTrigger("ActionCombatGun");
				hands.HoldGun(true);
				hands.HoldTool(false);
				hands.HoldSword(false);
			}

			destination = GetFirePosition(targetEnemy.transform.position);
			agent.SetDestination(destination);
			agent.isStopped = false;
		}
		else
		{
			if(currentAction != PlayerAction.COMBAT_MELEE)
			{
				currentAction = PlayerAction.COMBAT_MELEE;
				animator.SetTrigger("ActionNormal");
				hands.HoldGun(false);
				hands.HoldTool(false);
				hands.HoldSword(true);
			}

			destination = GetNearestPoint(targetEnemy.transform.position, targetEnemy.boxSize);
			agent.SetDestination(destination);
			agent.isStopped = false;
		}
	}


	/// <summary>
	/// Needs a tool. Always re-arms MINING, so each click replays the mining trigger when the agent
	/// stops, and raises the tool while lowering the weapons.
	/// </summary>
	public void OnTargetMineralClick(GameObject mineral)
	{
		if(!isAlive)
			return;

		if(DataManager.Instance.playerData.tool.CompareTo("UNDEFINED") == 0)
		{
			GameManager.Instance.ShowTranslationMessage("NoTool");
			return;
		}

		interactable = null;

		if(targetEnemy)
		{
			HpBar.Instance.HideHpBar();
			targetEnemy = null;
		}

		hands.HoldTool(true);
		hands.HoldSword(false);
		hands.HoldGun(false);

		targetMineral = mineral.GetComponent<Mineral>();
		targetMineral.ShowArrow();

		animator.SetTrigger("ActionNormal");
		currentAction = PlayerAction.MINING;

		destination = GetMiningPoint(targetMineral.transform.position, targetMineral.boxSize);
		agent.SetDestination(destination);
		agent.isStopped = false;
	}


	/// <summary>
	/// The arrow height is the BoxCollider's y size times the x scale plus 1; size.y 2 and scale
	/// 1.5 give 4 units. Needs a BoxCollider and an Interactable on the clicked object.
	/// </summary>
	public void OnInteractableClick(GameObject interactObj)
	{
		if(!isAlive)
			return;

		Vector3 offset = new Vector3(0,interactObj.GetComponent<BoxCollider>().size.y*interactObj.transform.localScale.x + 1.0f,0);
		ArrowRotator.ShowArrow(interactObj.transform.position+offset);

		if(interactable)
			interactable = null;

		targetMineral = null;
		targetEnemy = null;

		hands.HoldSword(false);
		hands.HoldGun(false);
		hands.HoldTool(false);

		HpBar.Instance.HideHpBar();

		if(currentAction != PlayerAction.NORMAL)
		{
			currentAction = PlayerAction.NORMAL;
			animator.SetTrigger("ActionNormal");
		}

		interactable = interactObj.GetComponent<Interactable>();

		// Stopping calls Interact once the agent reaches this point.
		destination = interactable.interactionLocation.position;
		DestinationPointer.ShowPointer(destination);

		agent.SetDestination(destination);
		agent.isStopped = false;
	}

	/// <summary>
	/// Every 0.2 s, re-paths when the enemy is farther than half its box width plus weapon range;
	/// boxSize.x 2 and range 1.5 give 2.5, so a distance of 3 re-paths. Setting COMBAT_MELEE again
	/// makes FixedUpdate replay the melee trigger on arrival.
	/// </summary>
	IEnumerator ActivateAutoFollowingSystem()
	{
		WaitForSeconds waits = new WaitForSeconds(0.2f);

		while(isAlive)
		{
			if(targetEnemy != null && !GameManager.isPaused)
			{
				float distanceFromEnemy = Vector3.Distance(transform.position, targetEnemy.transform.position);
				float monserSize = targetEnemy.boxSize.x * 0.5f;

				float playerWeaponRange = DataManager.Instance.playerData.weaponRange;

				float acceptRange = monserSize + playerWeaponRange;
			
				if(acceptRange < distanceFromEnemy)
				{
					destination = GetNearestPoint(targetEnemy.transform.position, targetEnemy.boxSize);

					agent.SetDestination(destination);
					agent.isStopped = false;
					currentAction = PlayerAction.COMBAT_MELEE;
				}
			}
			yield return waits;
		}
	}


	// ------------------- position -----------------------

	private Vector3 GetMiningPoint(Vector3 target, Vector3 size)
	{
		// Backs off from the target along the path's last leg by 0.3 of the box width plus 1;
		// width 4 gives 2.2 units on the approach side. With one corner the leg starts at the
		// player, with none the straight line from the player is used, and a zero leg returns the
		// target itself.
		Vector3 wallPosition = target;
		NavMeshPath path = new NavMeshPath();

		agent.CalculatePath(wallPosition, path);

		Vector3 prevCorner = wallPosition;
		Vector3 doorCorner = transform.position;

		if(path.corners.Length >= 2)
		{
			prevCorner = path.corners[path.corners.Length-1];
			doorCorner = path.corners[path.corners.Length-2];
		}
		else if(path.corners.Length == 1)
		{
			prevCorner = path.corners[path.corners.Length-1];
		}

		Vector3 lastDirection = prevCorner-doorCorner;

		wallPosition = wallPosition - (lastDirection.normalized * (size.x*0.3f + 1.0f));
		return wallPosition;
	}


	/// <summary>
	/// Within weapon range the current position is returned, so the agent does not move. Otherwise
	/// it backs off along the last path leg by the range: range 8 with the enemy 20 away gives a
	/// point 8 units short of it.
	/// </summary>
	private Vector3 GetFirePosition(Vector3 target)
	{
		float wallDistance = Vector3.Distance(target, transform.position);

		if(wallDistance > DataManager.Instance.playerData.weaponRange)
		{
			Vector3 enemyPosition = target;
			NavMeshPath path = new NavMeshPath();

			agent.CalculatePath(enemyPosition, path);

			Vector3 prevCorner = enemyPosition;
			Vector3 doorCorner = transform.position;

			if(path.corners.Length >= 2)
			{
				prevCorner = path.corners[path.corners.Length-1];
				doorCorner = path.corners[path.corners.Length-2];
			}
			else if(path.corners.Length == 1)
			{
				prevCorner = path.corners[path.corners.Length-1];
			}

			Vector3 lastDirection = prevCorner-doorCorner;
			enemyPosition = enemyPosition - (lastDirection.normalized * DataManager.Instance.playerData.weaponRange);
			return enemyPosition;
		}
		else
		{
			return transform.position;
		}
	}


	/// <summary>
	/// Backs off by half the box width plus half the range; width 2 and range 3 give 2.5. For any
	/// non-negative range this is within the auto-following acceptance distance (here 4), so
	/// arriving does not cause a re-path.
	/// </summary>
	private Vector3 GetNearestPoint(Vector3 target, Vector3 size)
	{
		Vector3 position = target;
		NavMeshPath path = new NavMeshPath();

		agent.CalculatePath(position, path);

		Vector3 prevCorner = position;
		Vector3 doorCorner = transform.position;

		if(path.corners.Length >= 2)
		{
			prevCorner = path.corners[path.corners.Length-1];
			doorCorner = path.corners[path.corners.Length-2];
		}
		else if(path.corners.Length == 1)
		{
			prevCorner = path.corners[path.corners.Length-1];
		}

		Vector3 lastDirection = prevCorner-doorCorner;

		position = position - (lastDirection.normalized * (size.x*0.5f + DataManager.Instance.playerData.weaponRange*0.5f));
		return position;
	}

	// -------------------------------------------------

	IEnumerator ActivateAutoFireSystem()
	{
		// Muzzle count, fire interval and layers are read once, so a new weapon needs a restarted
		// loop, which EquipWeapon does through ActivateWeaponSystem.
		int muzzleCount = hands.equippedGun.muzzle.childCount;

		WaitForSeconds waits = new WaitForSeconds(DataManager.Instance.playerData.weaponAttackRate);
		LayerMask layerMask = LayerMask.GetMask("Enemy","Wall");

		// BoxCast takes half extents, making a box 0.2 wide and 4 tall swept forward up to the
		// weapon range.
		Vector3 lossyScale = new Vector3(stopDistanceProportion, 2f, stopDistanceProportion);

		while(isAlive)
		{
			// Without a target or while paused the loop only waits.
			if(!targetEnemy || GameManager.isPaused)
			{
				yield return waits;
				continue;
			}

			RaycastHit hit;

			// The first Enemy- or Wall-layer hit wins, so a wall in front blocks fire; the hit
			// enemy need not be targetEnemy, and aim relies on Heading.
			if(Physics.BoxCast(transform.position, lossyScale, transform.forward, out hit, transform.rotation, DataManager.Instance.playerData.weaponRange, layerMask)) 
			{
				// 레이어를 확인하여, 적일경우 공격!
				if(hit.collider.gameObject.tag.CompareTo("Enemy") == 0)
				{
					ItemData ammo = DataManager.Instance.GetItemData(DataManager.Instance.playerData.bullet);

					// Empty ammo shows a message and waits an extra second on top of the normal
					// interval.
					if(ammo.amount > 0)
					{
						if(DataManager.Instance.playerData.bullet.CompareTo("Missile") == 0)
						{
							SoundManager.Instance.EfxPlayerWeapon(WeaponClip.MISSILE_FIRE);
						}
						else
						{
							SoundManager.Instance.EfxPlayerWeapon(WeaponClip.GUN);
						}

						// Uses one bullet per muzzle, then shows the remaining amount.
						GameManager.Instance.UseBullet(ammo, muzzleCount);
						HudManager.Instance.RefreshAmmo(ammo.amount);
						hands.Fire(hit.collider.gameObject.transform);
					}
					else
					{
						GameManager.Instance.ShowTranslationMessage("NoAmmo");
						yield return new WaitForSeconds(1.0f);
					}
				}
			}

			yield return waits;
		}
	}


	/// <summary>
	/// Every 0.5 s, with nothing selected, picks the closest enemy within range and switches to the
	/// gun stance once.
	/// </summary>
	IEnumerator ActivateAutoTargetingSystem()
	{
		WaitForSeconds waits = new WaitForSeconds(0.5f);

		while(isAlive)
		{
			if(GameManager.isPaused)
			{
				yield return waits;
				continue;
			}

			if(targetEnemy == null && interactable == null && targetMineral == null)
			{
				targetEnemy = GetClosestEnemyInRange();

				if(targetEnemy && targetEnemy != null && currentAction != PlayerAction.COMBAT_GUN)
				{
					currentAction = PlayerAction.COMBAT_GUN;
					animator.SetTrigger("ActionCombatGun");
					hands.HoldGun(true);
					hands.HoldTool(false);
				}
			}
			else if(targetEnemy)
			{
				// target 이 있다면 계속 사정거리에 들어왔나 계산하여 벗어나면 타겟을 해제한다 
				float distanceFromEnemy = Mathf.Abs(Vector3.Distance(transform.position, targetEnemy.transform.position));
				// A target, however chosen, is released at the next tick once it is farther than
				// the weapon range.
				float playerWeaponRange = DataManager.Instance.playerData.weaponRange;

				if(playerWeaponRange < distanceFromEnemy)
				{
					targetEnemy = null;
					HpBar.Instance.HideHpBar();
				}
			}

			yield return waits;
		}
	}


	/// <summary>
	/// Each call deals tMining to the mineral; once the mineral target is gone it returns to the
	/// NORMAL stance.
	/// </summary>
	public void OnMiningEventReceiver()
	{
		if(targetMineral)
		{
			targetMineral.TakeDamage(DataManager.Instance.playerData.tMining, true);
			SoundManager.Instance.EfxPlayerWeapon(WeaponClip.DIGGING);
		}
		else
		{
			currentAction = PlayerAction.NORMAL;
			animator.SetTrigger("ActionNormal");
		}
	}


	/// <summary>
	/// Each call deals tDamage to the enemy; with no enemy target it returns to the NORMAL stance.
	/// </summary>
	public void OnAttackEventReceiver()
	{
		if(targetEnemy)
		{
			targetEnemy.TakeDamage(DataManager.Instance.playerData.tDamage);
			SoundManager.Instance.EfxPlayerWeapon(WeaponClip.SWORD);
		}
		else
		{
			currentAction = PlayerAction.NORMAL;
			animator.SetTrigger("ActionNormal");
		}
	}


	/// <summary>
	/// Ignored when dead, invulnerable or paused. The base is raw damage minus tDefence before the
	/// rolls below.
	/// </summary>
	public void TakeDamage(int damage, Vector3 location)
	{
		if(!isAlive)
			return;

		if(isNoDamage)
			return;

		if(GameManager.isPaused)
			return;

		int calcDemage = damage - DataManager.Instance.playerData.tDefence;

		bool isCritical = false;

		// Integer Range(0, 140) yields 0 to 139, so tAvoid 14 avoids 10% of hits; an avoided hit
		// still shows 0 and spawns the particle.
		bool isAvoid = (UnityEngine.Random.Range (0, 140) < DataManager.Instance.playerData.tAvoid) ? true : false;

		if(isAvoid)
		{
			calcDemage = 0;
		}
		else
		{
			// Damage floor is 15% of the raw value before defence.
			float takeableDamage = damage * 0.15f;

			if(calcDemage < takeableDamage)
			{
				// A base under the floor becomes a random 1.5% to 7.5% of raw damage; damage 100
				// with defence 90 gives base 10 < 15, so 1.5 to 7.5, truncated.
				calcDemage = (int)UnityEngine.Random.Range (takeableDamage * 0.1f, takeableDamage * 0.5f);

				// Integer Range(1, 3) yields 1 or 2.
				if(calcDemage <= 3)
					calcDemage = UnityEngine.Random.Range (1, 3);
			}
			else if(UnityEngine.Random.Range (0, 100) < 10)
			{
				// A 10% critical roll multiplies by 1.5 to 2.4; damage 100 with defence 20 gives
				// 120 to 192.
				calcDemage = (int)(calcDemage * UnityEngine.Random.Range (1.5f, 2.4f));
				isCritical = true;
			}
			else
			{
				// Otherwise ±20%, giving 64 to 96 in the same example.
				calcDemage = (int)(calcDemage * UnityEngine.Random.Range (0.8f, 1.2f));
			}

			SoundManager.Instance.EfxPlayer (PlayerClip.SCREAM);
		}

		DataManager.Instance.playerData.hp -= calcDemage;

		DamageText damageText = GameManager.Instance.GetPlayerDamageText();
		// The text is jittered within a 0.5 radius so repeated hits do not overlap exactly.
		Vector2 pos = Camera.main.WorldToScreenPoint(transform.position + UnityEngine.Random.insideUnitSphere * 0.5f);
		damageText.transform.position = pos;
		damageText.SetDamage (calcDemage, isCritical);


		GameObject hitEffect = Instantiate(hitParticle, location, Quaternion.identity);
		Destroy (hitEffect, 0.5f);

		// Death stops the weapon loops, clamps hp at 0, and clearing isAlive ends every coroutine
		// loop; the dialog follows 3 seconds later.
		if(DataManager.Instance.playerData.hp <= 0)
		{
			DeactivateWeaponSystem();

			SoundManager.Instance.EfxPlayer (PlayerClip.DEAD);

			DataManager.Instance.playerData.hp = 0;
			animator.SetTrigger("Death");
			isAlive = false;

			Invoke("DelayDeadDialog", 3.0f);
		}
	}


	/// <summary>
	/// Outside challenge mode the game ends; in it, the player is moved by HellGenerator and
	/// revived.
	/// </summary>
	private void DelayDeadDialog()
	{
		if(!GameManager.Instance.isChallengeMode)
		{
			GameManager.Instance.GameOver();
			return;
		}
		
		FindObjectOfType<HellGenerator>().RespawnPlayerPosition();
		RevivalPlayer();
	}


	/// <summary>
	/// Starts with the weapon range as the limit, so only children in range qualify; with &gt;= a
	/// tie goes to the later child. The variable holds plain distance, and a child without Enemy
	/// returns null.
	/// </summary>
	private Enemy GetClosestEnemyInRange()
	{
		Enemy closest = null;

		if(enemyHolder)
		{
			float closestDistanceSqr = DataManager.Instance.playerData.weaponRange;

			for (int i = 0; i < enemyHolder.childCount; ++i)
			{
				float distance = Mathf.Abs(Vector3.Distance(transform.position, enemyHolder.GetChild(i).gameObject.transform.position));

				if (closestDistanceSqr >= distance)
				{
					closestDistanceSqr = distance;
					closest = enemyHolder.GetChild(i).gameObject.GetComponent<Enemy>();
				}
			}
		}
		return closest;
	}


	/// <summary>
	/// Same scan without a range limit beyond 100000 units; returns null when no weapon is set.
	/// </summary>
	private Enemy GetClosestEnemy()
	{
		if(DataManager.Instance.playerData.weapon.CompareTo("UNDEFINED") == 0)
			return null;

		Enemy closest = null;

		if(enemyHolder)
		{
			float closestDistanceSqr = 100000;

			for (int i = 0; i < enemyHolder.childCount; ++i)
			{
				float distance = Mathf.Abs(Vector3.Distance(transform.position, enemyHolder.GetChild(i).gameObject.transform.position));

				if (closestDistanceSqr >= distance)
				{
					closestDistanceSqr = distance;
					closest = enemyHolder.GetChild(i).gameObject.GetComponent<Enemy>();
				}
			}
		}
		return closest;
	}


	/// <summary>
	/// Mineral version of the unlimited scan; returns null when no tool is set.
	/// </summary>
	private Mineral GetClosestMineral()
	{
		if(DataManager.Instance.playerData.tool.CompareTo("UNDEFINED") == 0)
			return null;

		Mineral closest = null;

		if(mineralHolder)
		{
			float closestDistanceSqr = 100000;

			for (int i = 0; i < mineralHolder.childCount; ++i)
			{
				float distance = Mathf.Abs(Vector3.Distance(transform.position, mineralHolder.GetChild(i).gameObject.transform.position));

				if (closestDistanceSqr >= distance)
				{
					closestDistanceSqr = distance;
					closest = mineralHolder.GetChild(i).gameObject.GetComponent<Mineral>();
				}
			}
		}
		return closest;
	}


	/// <summary>
	/// Started by name so DeactivateAutoPlay can stop it with StopCoroutine.
	/// </summary>
	public void ActivateAutoPlay()
	{
		autoPlayMode = true;
		StartCoroutine("AutoPlay");
	}

	public void DeactivateAutoPlay()
	{
		autoPlayMode = false;
		StopCoroutine("AutoPlay");
	}


	/// <summary>
	/// Needs both holders to be found, since their child counts are read without a null check. A
	/// new target is chosen only when none is active, the nearer of the two winning and ties going
	/// to the mineral. With no candidate it breaks out, and the button is turned off either way.
	/// </summary>
	IEnumerator AutoPlay()
	{
		WaitForSeconds waits = new WaitForSeconds(0.2f);

		while(enemyHolder.childCount > 0 || mineralHolder.childCount > 0)
		{
			if(targetEnemy == null && targetMineral == null)
			{
				Enemy closestEnemy = GetClosestEnemy();
				Mineral closestMineral = GetClosestMineral();

				if(closestEnemy == null && closestMineral == null)
				{
					HudManager.Instance.ToggleAutoPlayButton(false);
					break;
				}

				if(closestEnemy == null)
				{
					OnTargetMineralClick(closestMineral.gameObject);
				}
				else if(closestMineral == null)
				{
					OnTargetEnemyClick(closestEnemy.gameObject);
				}
				else
				{
					float mineralDistance = Mathf.Abs(Vector3.Distance(transform.position, closestMineral.transform.position));
					float enemyDistance = Mathf.Abs(Vector3.Distance(transform.position, closestEnemy.transform.position));
					if(mineralDistance > enemyDistance)
					{
						OnTargetEnemyClick(closestEnemy.gameObject);
					}
					else
					{
						OnTargetMineralClick(closestMineral.gameObject);
					}
				}
			}
			yield return waits;
		}

		// Vibration signals that every enemy and mineral is gone.
		if(enemyHolder.childCount == 0 && mineralHolder.childCount == 0)
		{
			HudManager.Instance.ToggleAutoPlayButton(false);
			SoundManager.Instance.PlayVibrate();
		}

		HudManager.Instance.TurnOffAutoPlay();
	}


	/// <summary>
	/// Null or UNDEFINED clears every weapon stat and stops the loops. Otherwise a set bullet makes
	/// it a gun (slot, ammo, holdWeaponType 2, SNIPER +50 percent) and anything else a sword
	/// (holdWeaponType 1, SOLIDER +50 percent). ActivateWeaponSystem picks its loops by the
	/// weapon's Type, not by this bullet check.
	/// </summary>
	public void EquipWeapon(ItemData equipWeapon)
	{
		if(equipWeapon == null || equipWeapon.name.CompareTo("UNDEFINED") == 0)
		{
			DataManager.Instance.playerData.weapon = "UNDEFINED";
			DataManager.Instance.playerData.weaponRange = 0.0f;
			DataManager.Instance.playerData.weaponAttackRate = 0.0f;
			DataManager.Instance.playerData.weaponDamage = 0;
			DataManager.Instance.playerData.weaponPercent = 0;
			DataManager.Instance.playerData.bullet = "UNDEFINED";
			DataManager.Instance.playerData.holdWeaponType = 0;

			HudManager.Instance.RefreshAmmo(0);

			DeactivateWeaponSystem();

			hands.HoldSword(false);
			hands.HoldGun(false);
			animator.SetTrigger("ActionNormal");
			currentAction = PlayerAction.NORMAL;
		}
		else
		{
			DataSheetWeapon.Param weaponParam = equipWeapon.WeaponParam;

			DataManager.Instance.playerData.weapon = equipWeapon.name;
			DataManager.Instance.playerData.weaponRange = weaponParam.range;
			DataManager.Instance.playerData.weaponAttackRate = weaponParam.rate;
			DataManager.Instance.playerData.weaponDamage = weaponParam.damage;
			DataManager.Instance.playerData.weaponPercent = weaponParam.dmgPercent;

			if(weaponParam.bullet.CompareTo("UNDEFINED") != 0)
			{
				DataManager.Instance.playerData.gun = equipWeapon.name;
				HudManager.Instance.RefreshGunSlot(true);

				// The bullet is stored as the looked-up item's name, which the auto-fire loop
				// later reads for ammo.
				DataManager.Instance.playerData.bullet = DataManager.Instance.GetItemData(weaponParam.bullet).name;
				HudManager.Instance.RefreshAmmo(DataManager.Instance.GetItemData(DataManager.Instance.playerData.bullet).amount);
				DataManager.Instance.playerData.holdWeaponType = 2;

				if(DataManager.Instance.playerData.characterType == PlayerType.SNIPER)
				{
					DataManager.Instance.playerData.weaponPercent += 50;
				}

				hands.EquippedGun(equipWeapon.model.GetComponent<Gun>());
				hands.HoldGun(false);
			}
			else
			{
				DataManager.Instance.playerData.sword = equipWeapon.name;
				HudManager.Instance.RefreshSwordSlot(true);
				DataManager.Instance.playerData.bullet = "UNDEFINED";
				HudManager.Instance.RefreshAmmo(0);
				DataManager.Instance.playerData.holdWeaponType = 1;
			
				if(DataManager.Instance.playerData.characterType == PlayerType.SOLIDER)
				{
					DataManager.Instance.playerData.weaponPercent += 50;
				}

				// The weapon rate also drives the melee animation speed.
				animator.SetFloat("MeleeAttackSpeed", weaponParam.rate);
				hands.EquippedSword(equipWeapon.model);
				hands.HoldSword(false);
			}

			animator.SetTrigger("ActionNormal");
			currentAction = PlayerAction.NORMAL;

			// Restarts the loops so the auto-fire interval and muzzle count match the new weapon.
			ActivateWeaponSystem();
		}
	}


	/// <summary>
	/// Copies tool stats and sets MiningSpeed from the rate; the tool stays lowered until a mineral
	/// click raises it, and the stance resets to NORMAL.
	/// </summary>
	public void EquipTool(ItemData equipItem)
	{
		if(equipItem == null || equipItem.name.CompareTo("UNDEFINED") == 0)
		{
			DataManager.Instance.playerData.tool = "UNDEFINED";
			DataManager.Instance.playerData.miningPower = 0;
			DataManager.Instance.playerData.miningAccuracy = 0;
			DataManager.Instance.playerData.miningLuck = 0;
			DataManager.Instance.playerData.miningPercent = 0;

			hands.HoldTool (false);
			animator.SetTrigger("ActionNormal");
			currentAction = PlayerAction.NORMAL;
		}
		else
		{
			DataSheetTool.Param toolParam = equipItem.ToolParam;

			DataManager.Instance.playerData.tool = equipItem.name;
			DataManager.Instance.playerData.miningPower = toolParam.Power;
			DataManager.Instance.playerData.miningAccuracy = toolParam.Accuracy;
			DataManager.Instance.playerData.miningLuck = toolParam.Luck;
			DataManager.Instance.playerData.miningPercent = toolParam.miningPercent;

			animator.SetFloat("MiningSpeed", toolParam.Rate);
			hands.EquippedTool (equipItem.model);
			hands.HoldTool (false);
			animator.SetTrigger("ActionNormal");
			currentAction = PlayerAction.NORMAL;
		}
	}


	/// <summary>
	/// Changes only stored stats; no model or animator is touched.
	/// </summary>
	public void EquipArmor(ItemData equipItem)
	{
		if(equipItem == null || equipItem.name.CompareTo("UNDEFINED") == 0)
		{
			DataManager.Instance.playerData.armor = "UNDEFINED";
			DataManager.Instance.playerData.armorDefence = 0;
			DataManager.Instance.playerData.armorAvoid = 0;
			DataManager.Instance.playerData.armorBonusHp = 0;
			DataManager.Instance.playerData.armorPercent = 0;
		}
		else
		{
			DataSheetArmor.Param armorParam = equipItem.ArmorParam;

			DataManager.Instance.playerData.armor = equipItem.name;
			DataManager.Instance.playerData.armorDefence = armorParam.Defence;
			DataManager.Instance.playerData.armorAvoid = armorParam.Avoid;
			DataManager.Instance.playerData.armorBonusHp = armorParam.AdditionalHp;
			DataManager.Instance.playerData.armorPercent = armorParam.defencePercent;
		}
	}


	/// <summary>
	/// The helmet's Critical value is stored into helmetLuck.
	/// </summary>
	public void EquipHelmet(ItemData equipItem)
	{
		if(equipItem == null || equipItem.name.CompareTo("UNDEFINED") == 0)
		{
			DataManager.Instance.playerData.helmet = "UNDEFINED";
			DataManager.Instance.playerData.helmetDefence = 0;
			DataManager.Instance.playerData.helmetLuck = 0;
			DataManager.Instance.playerData.helmetBonusHp = 0;
			DataManager.Instance.playerData.helmetHpPercent = 0;
		}
		else
		{
			DataSheetHelmet.Param helmetParam = equipItem.HelmetParam;

			DataManager.Instance.playerData.helmet = equipItem.name;
			DataManager.Instance.playerData.helmetDefence = helmetParam.Defence;
			DataManager.Instance.playerData.helmetLuck = helmetParam.Critical;
			DataManager.Instance.playerData.helmetBonusHp = helmetParam.AdditionalHp;
			DataManager.Instance.playerData.helmetHpPercent = helmetParam.HpPercent;
		}
	}


	/// <summary>
	/// Copies every gem stat; clearing the gem zeroes the stats but leaves agent.speed and the
	/// MoveSpeed parameter as last set.
	/// </summary>
	public void EquipGem(ItemData equipItem)
	{
		if(equipItem == null || equipItem.name.CompareTo("UNDEFINED") == 0)
		{
			DataManager.Instance.playerData.gem = "UNDEFINED";
			DataManager.Instance.playerData.gemPower = 0;
			DataManager.Instance.playerData.gemDefence = 0;
			DataManager.Instance.playerData.gemMining = 0;
			DataManager.Instance.playerData.gemAvoid = 0;
			DataManager.Instance.playerData.gemBonusHp = 0;
			DataManager.Instance.playerData.gemLuck = 0;
			DataManager.Instance.playerData.gemCoin = 0;
			DataManager.Instance.playerData.gemEnemyExp = 0;
			DataManager.Instance.playerData.gemMiningExp = 0;
			DataManager.Instance.playerData.gemRecovery = 0;
			DataManager.Instance.playerData.gemPowerPercent = 0;
			DataManager.Instance.playerData.gemDefensePercent = 0;
			DataManager.Instance.playerData.gemMiningPercent = 0;
			DataManager.Instance.playerData.gemHpPercent = 0;
			DataManager.Instance.playerData.gemCoinPercent = 0;
			DataManager.Instance.playerData.gemMiningExpPercent = 0;
			DataManager.Instance.playerData.gemEnemyExpPercent = 0;
			DataManager.Instance.playerData.gemMoveSpeed = 0;
		}
		else
		{
			DataSheetGem.Param param = equipItem.GemParam;

			DataManager.Instance.playerData.gem = equipItem.name;
			DataManager.Instance.playerData.gemPower = param.Power;
			DataManager.Instance.playerData.gemDefence = param.Defence;
			DataManager.Instance.playerData.gemMining = param.Mining;
			DataManager.Instance.playerData.gemAvoid = param.Avoid;
			DataManager.Instance.playerData.gemBonusHp = param.Hp;
			DataManager.Instance.playerData.gemLuck = param.Critical;
			DataManager.Instance.playerData.gemCoin = param.Coin;
			DataManager.Instance.playerData.gemMiningExp = param.MiningExp;
			DataManager.Instance.playerData.gemEnemyExp = param.EnemyExp;
			DataManager.Instance.playerData.gemRecovery = param.Recovery;
			DataManager.Instance.playerData.gemPowerPercent = param.PowerPercent;
			DataManager.Instance.playerData.gemDefensePercent = param.DefencePercent;
			DataManager.Instance.playerData.gemMiningPercent = param.MiningPercent;
			DataManager.Instance.playerData.gemHpPercent = param.HpPercent;
			DataManager.Instance.playerData.gemCoinPercent = param.CoinPercent;
			DataManager.Instance.playerData.gemMiningExpPercent = param.MiningExpPercent;
			DataManager.Instance.playerData.gemEnemyExpPercent = param.EnemyExpPercent;
			DataManager.Instance.playerData.gemMoveSpeed = param.MoveSpeed;

			// A MoveSpeed of 0 keeps the animation multiplier at 1; any other value is used
			// directly.
			animator.SetFloat("MoveSpeed", (param.MoveSpeed==0)?1:param.MoveSpeed);

			// Base speed is 5.2 for EXPLORER, otherwise 4.5, plus MoveSpeed; 0.5 gives 5.0 for the
			// others.
			if(DataManager.Instance.playerData.characterType == PlayerType.EXPLORER)
			{
				agent.speed = 5.2f + param.MoveSpeed;
			}
			else
			{
				agent.speed = 4.5f + param.MoveSpeed;
			}
		}
	}
}
