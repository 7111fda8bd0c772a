using System;
using ObleRex.Shooter.SinglePlayer.Characters;
using ObleRex.Shooter.SinglePlayer.Characters.Bot;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(
	typeof (global::ObleRex.Shooter.SinglePlayer.Characters.FirstPerson.Player))]
[RequireComponent(typeof (ManagerBotState))]
[RequireComponent(typeof (UnityEngine.NavMeshAgent))]
[RequireComponent(typeof (ThirdPersonCharacter))]
public class AIBotPathMovingEscapeForBirds : MonoBehaviour
{
	public enum StateAnimal
	{
		None,
		Idle,
		Walking,
		Alerness,
		AlernessSprint,
		Die,
	}

	public StateAnimal stateAnimal
	{
		get { return m_StateAnimal; }
		set { m_StateAnimal = value; }
	}

	public PathWayPoints pathWayPoints;
	public Animator animator;
	public bool isMove;

	[HideInInspector] public ManagerBotState managerBotState;
	public CharacterController characterControl;
	public string stateAlerness = "Alertness";
	public float distanceSafetAfterRun = 50;
	public float speedRotation = 2;
	public float minDistance = 1;
	private Vector3 endpos = Vector3.zero;
	public float m1 = 3;
	public float m2 = 5;
	public float m3 = 5;
	public bool isLastTurn;
	public float minFarDistance = 10;
	public float maxFarDistance = 20;
	public float maxNearDistance = 5;
	public float minNearDistance;
	private bool isRunning_zigzag;
	private float lastWalkingTime;
	private float lastIdleTime;
	public float walkingTime = 10;
	public float idleTime = 30;
	public float sprintTime = 30;
	private float lastTimeTriggerStay;
	public float alertTime = 5;
	public float lastAlertTime;
	public bool stateAlertFar;
	public bool stateAlertNear;
	private int countTurnDirection;
	private int countEnter;
	private Vector3 lastPositionWalking;

	[HideInInspector] public Player player;
	[HideInInspector] public ManagerFPCState managerFPCState;

	public Color near;
	public Color far;

	private StateAnimal m_StateAnimal;

	private void Start()
	{
		managerFPCState = characterControl.GetComponent<ManagerFPCState>();
		managerBotState = GetComponent<ManagerBotState>();
		player = GetComponent<Player>();
		animator = GetComponentInChildren<Animator>();
		player.OnEventDamage += DelegateDamage;
		navMeshPath = new UnityEngine.NavMeshPath();
		agent = GetComponentInChildren<UnityEngine.NavMeshAgent>();
		character = GetComponent<ThirdPersonCharacter>();
		// Поворотом управляем сами, позицию синхронизирует агент
		agent.updateRotation = false;
		agent.updatePosition = true;

		// Разбрасываем по разным таймингам
		lastIdleTime = Random.Range(0, idleTime);
		lastWalkingTime = Random.Range(0, walkingTime);

		if (trlastPoint == null)
		{
			trlastPoint = pathWayPoints.GetNearPoint(transform.position, player.heightPlayerFromground);
			endpos = trlastPoint.position;
			isMove = true;
		}

		SetWalking();
	}

	/// <summary>
	/// Получить следующее состояние на случайной основе, на основе шаблонов поведения
	/// </summary>
	private void NextRandomMovingState()
	{
		// Если до этого был Walk или Idle
		bool currentStateIsWalk = Random.Range(0, 100) > 50;
		// Repeating the previous choice is allowed only a random one or two times, then it is
		// forced to flip, so walk and idle alternate within a few picks.
		if (currentStateIsWalk == walkOrIdle)
		{
			countWalkOrIdle++;
			if (countWalkOrIdle > Random.Range(1, 3))
			{
				countWalkOrIdle = 0;
				currentStateIsWalk = !walkOrIdle;
				walkOrIdle = currentStateIsWalk;
			}
		}
		else
		{
			countWalkOrIdle = 0;
			walkOrIdle = currentStateIsWalk;
		}

		if (currentStateIsWalk)
		{
			SetWalking();
		}
		else
		{
			SetIdle();
		}
	}


	private void Update()
	{
		if (player.isDeath)
		{
			isMove = false;
			agent.speed = 0;
			stateAnimal = StateAnimal.None;
			return;
		}

		lastTimeTriggerStay += Time.deltaTime;
		// The detection check runs every 0.5 s rather than every frame; while sprinting it is
		// skipped, so a fleeing bird is not re-alerted.
		if (lastTimeTriggerStay >= 0.5f)
		{
			lastTimeTriggerStay = 0;
			if (stateAnimal != StateAnimal.AlernessSprint)
			{
				CheckingAlerting();
			}
		}

		Vector3 posCharacter = characterControl.transform.position;
		Vector3 animalPosition = transform.position;

		switch (stateAnimal)
		{
			case StateAnimal.None:
				character.Move(Vector3.zero, false, false);
				break;
			case StateAnimal.Idle:
				// Выбранно состояние, если нет алертнесса
				if (!AlertAlgorithmFar() && !AlertAlgorithmNear())
				{
					lastIdleTime += Time.deltaTime;
					if (lastIdleTime >= idleTime)
					{
						// Следующее состояние
						lastIdleTime = Random.Range(0, idleTime);
						NextRandomMovingState();
					}
				}
				break;
			case StateAnimal.Walking:
				// When an alert fires here the state has already changed, but MovingPath still
				// runs once this frame.
				if (!AlertAlgorithmFar() && !AlertAlgorithmNear())
				{
					lastWalkingTime += Time.deltaTime;
					if (lastWalkingTime >= walkingTime)
					{
						// Следующее состояние
						lastWalkingTime = Random.Range(0, walkingTime);
						NextRandomMovingState();
					}
					else
					{
						// Перемещение по пути для состояния - Бегать по, спокойно
						MovingPathWalking();
					}
				}
				else
				{
					// Перемещение по пути для состояния - ходить по, спокойно
					MovingPath();
				}
				break;
			case StateAnimal.AlernessSprint:
				// Если S.A далеко выходим
				if (Vector3.Distance(posCharacter, animalPosition) >= distanceSafetAfterRun)
				{
					// Выходим из состояния спринта -> к ходьбе, спокойно
					SetWalking();
				}
					// Иначе совершаем Zig-Zag
				else
				{
					// A new zig-zag leg is computed only after the previous endpos is reached
					// within minDistance.
					if (isRunning_zigzag)
					{
						if (Vector3.Distance(endpos, animalPosition) <= minDistance)
						{
							isRunning_zigzag = false;
						}
					}
					else
					{
						CalculateTurnPath(posCharacter, animalPosition);
						isRunning_zigzag = true;
					}
				}
				break;
			case StateAnimal.Alerness:
				// Already alert: a far alert raised meanwhile is taken up here.
				stateAlertFar = false;
				lastAlertTime += Time.deltaTime;
				// Once alertTime passes or a near alert fires, the animator bool is cleared; the
				// switch to sprint comes from the animation callback OnStateEnd_Alerness.
				if (lastAlertTime >= alertTime)
				{
					lastAlertTime = 0;
					animator.SetBool(stateAlerness, false);
				}
					// Переходим в следующее состояние на основе расстояния
				else if (AlertAlgorithmNear())
				{
					animator.SetBool(stateAlerness, false);
				}
				break;
			case StateAnimal.Die:
				break;
		}

		if (isMove)
		{
			// Расчет совпадения между конечной точкой и поиском пути
			bool isPathComplete = agent.CalculatePath(endpos, navMeshPath);

			// navMeshPath.status Если вычисления не правильное то и путь будет не достижимым
			if (isPathComplete)
			{
				// Правильный путь
				if (navMeshPath.status == UnityEngine.NavMeshPathStatus.PathComplete)
				{
					isPathComplete = true;
				}
				else
				{
					isPathComplete = false;
				}
			}

			// Получить следующую точку пути.
			if (!isPathComplete)
			{
				// Вычислить следующую точку пути
				trlastPoint = pathWayPoints.GetNextPoint(trlastPoint, player.heightPlayerFromground);
				endpos = trlastPoint.position;
			}

			// Двигать по пути
			// Дельта Destinations
			lastPos = agent.destination;

			// Всегда ставим на начальный путь!!! Проверка, если необходимо
			if (lastPos.x != endpos.x || lastPos.y != endpos.y || lastPos.z != endpos.z)
			{
				lastPos = endpos;
				agent.SetDestination(endpos);
			}

			// Равномерно бегаем
			character.Move(agent.desiredVelocity, false, false);

			Vector3 direction = endpos - transform.position; //цель
			Quaternion rotation = Quaternion.LookRotation(direction);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime*speedRotation);

			Vector3 rotAxis = transform.eulerAngles;
			// Pitch is zeroed so the body stays upright when the target lies above or below.
			rotAxis.x = 0;
			transform.eulerAngles = rotAxis;

			if (trEndPositionTest)
			{
				trEndPositionTest.position = endpos;
			}
		}
		else
		{
			character.Move(Vector3.zero, false, false);
		}
	}

	/// <summary>
	/// Установка -> Состояться покоя
	/// </summary>
	///
	private void SetIdle()
	{
		managerBotState.SetState(ManagerBotState.State.Idle);
		isMove = false;
		stateAnimal = StateAnimal.Idle;
	}

	/// <summary>
	/// Перемешения состояний 
	/// </summary>
	private void SetWalking()
	{
		stateAnimal = StateAnimal.Walking;
		managerBotState.SetState(ManagerBotState.State.Walk);
		isMove = true;
	}

	// Состояние - ходить, спокойно резвясь
	private void MovingPathWalking()
	{
		Vector3 animalPosition = transform.position;

		if (isSingleWalking)
		{
			lastSingleWalkingTime += Time.deltaTime;
			if (lastSingleWalkingTime >= singleWalkingTime)
			{
				// The next pause is random between 2 and singleWalkingTime seconds.
				lastSingleWalkingTime = Random.Range(2, singleWalkingTime);
				isSingleWalking = false;
				managerBotState.SetState(ManagerBotState.State.Walk);
				isMove = true;
			}
		}
		else
		{
			float dist = Vector3.Distance(animalPosition, endpos);
			if (dist <= agent.stoppingDistance + 1)
			{
				// Прошлодно много времени
				changeDistanceTime += Time.deltaTime;
				// A new random target is chosen at most once per second while the bird stands near
				// its goal.
				if (changeDistanceTime >= 1)
					changeDistanceTime = 0;
				else
					return;
				// Получить целевую точку
				while (true)
				{
					Vector3 randomPoint = new Vector3(animalPosition.x + Random.Range(-10f, 10f), animalPosition.y,
						animalPosition.z + Random.Range(-10f, 10f));
					// Путь не должен быть очен короткий
					float distRandom = Vector3.Distance(animalPosition, randomPoint);
					if (distRandom > 4)
					{
						endpos = pathWayPoints.RayCastUpToDown(randomPoint, 0.1f);
						isMove = true;
						isSingleWalking = true;
						managerBotState.SetState(ManagerBotState.State.Idle);
						// The flags end with isMove false, so the bird pauses in Idle at its spot
						// until lastSingleWalkingTime expires.
						isMove = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Перемешения по пути
	/// </summary>
	private void MovingPath()
	{
		Vector3 animalPosition = transform.position;

		//Достигнут конец пути координат
		if (trlastPoint == null)
		{
			trlastPoint = pathWayPoints.GetNearPoint(animalPosition, player.heightPlayerFromground);
			endpos = trlastPoint.position;
			isMove = true;
		}

		float dist = Vector3.Distance(animalPosition, endpos);
		if (dist <= agent.stoppingDistance)
		{
			// Получить следующую точку пути.
			trlastPoint = pathWayPoints.GetNextPoint(trlastPoint, player.heightPlayerFromground);
			endpos = trlastPoint.position;
			isMove = true;
		}
	}

	private void MovingSprintAlert()
	{
	}

	/// <summary>
	/// Вычислить, как животное должно двигаться дальше (рассчитать Zig-Zag)
	/// Вычислить путь имитации исхода, как по разметкам - какой маршрут должно пробегать животное до его достижения безопасного круга
	/// </summary>
	/// <param name="posCharacter">Позиция персонажа</param>
	/// <param name="animalPosition">Позиция животного</param>
	private void CalculateTurnPath(Vector3 posCharacter, Vector3 animalPosition)
	{
		// Вектор от персонажа к животному и прямая дальность между ними
		Vector3 localcharacter = animalPosition - posCharacter;
		float distanceToAgent = Vector3.Distance(posCharacter, animalPosition);

		// Длина пути: за животное, дальше от персонажа
		var length = distanceToAgent + (distanceToAgent/m1);

		// Определить с каким движением вернее всего побежит животное
		var rayStartPath = new Ray(posCharacter, localcharacter);
		var p0 = rayStartPath.GetPoint(length);

		if (isLastTurn)
		{
			// Левое движение исхода в сторону
			var posCross = Vector3.Cross(localcharacter, Vector3.up);
			// The cross product with up has zero y, so this scaling leaves the vector unchanged.
			posCross.y *= m3;
			var ray = new Ray(p0, posCross);
			endpos = ray.GetPoint(m2*distanceToAgent);
		}
		else
		{
			// Правое движение исхода в сторону
			var negativeCross = -Vector3.Cross(localcharacter, Vector3.up);

			var ray = new Ray(p0, negativeCross);
			endpos = ray.GetPoint(m2*distanceToAgent);
		}

		// Всегда ставим животное на лендшафт
		endpos = pathWayPoints.RayCastUpToDown(endpos, 0.1f);
		// Меняем состояния
		isLastTurn = !isLastTurn;
		countTurnDirection++;
		// After three to five alternating legs the side is not flipped once, so two legs in a row
		// go the same way and the pattern is less predictable.
		if (countTurnDirection > Random.Range(3, 6))
		{
			isLastTurn = !isLastTurn;
			countTurnDirection = Random.Range(0, 3);
		}
	}


	/// <summary>
	/// Far alert: the animal stops and looks around.
	/// </summary>
	private bool AlertAlgorithmFar()
	{
		if (stateAlertFar)
		{
			managerBotState.SetState(ManagerBotState.State.Idle);
			animator.SetBool(stateAlerness, true);
			stateAnimal = StateAnimal.Alerness;
			stateAlertFar = false;
			isMove = false;
			lastAlertTime = 0;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Near alert: the animal flees at a run.
	/// </summary>
	private bool AlertAlgorithmNear()
	{
		if (stateAlertNear)
		{
			managerBotState.SetState(ManagerBotState.State.Run);
			animator.SetBool(stateAlerness, false);
			stateAnimal = StateAnimal.AlernessSprint;
			lastPos = Vector3.zero;
			isRunning_zigzag = false;
			isMove = true;
			stateAlertNear = false;
			return true;
		}

		return false;
	}


	/// <summary>
	/// Sets the far and near alerts from the hunter's distance and way of moving.
	/// </summary>
	private void CheckingAlerting()
	{
		Transform animalPos = transform;
		Transform characterPos = characterControl.transform;

		Vector3 posCharacter = characterPos.position;
		Vector3 animalPosition = animalPos.position;

		float dist = Vector3.Distance(posCharacter, animalPosition);

	
		// The hunter is behind when the animal faces away from it.
		bool isBehind = false;
		var vectorCharToDist = animalPosition - posCharacter;
		var AngleDir = Vector3.Angle(animalPos.forward, vectorCharToDist);

		if (Mathf.Abs(AngleDir) < 90 || Mathf.Abs(AngleDir) > 270)
		{
			isBehind = true;
		}

		var typeMoving = managerFPCState.CurrentState.typeMoving;
		// Far band [minFarDistance, maxFarDistance): idle or walking player gives a far alert,
		// running gives a near one. Crawling or stealth from behind only clears a pending far
		// alert.
		if (dist >= minFarDistance && dist < maxFarDistance)
		{
			switch (typeMoving)
			{
				case ManagerFPCState.TypeMoving.Idle:
					stateAlertFar = true;
					break;
				case ManagerFPCState.TypeMoving.Walk:
					stateAlertFar = true;	
					break;
				case ManagerFPCState.TypeMoving.Run:
					stateAlertNear = true;
					break;
				case ManagerFPCState.TypeMoving.Crawl:
					if (isBehind)
					{
						stateAlertFar = false;
					}
					break;
				case ManagerFPCState.TypeMoving.Stealthily:
					if (isBehind)
					{
						stateAlertFar = false;
					}
					break;
			}
		}

		// Near
		if (dist >= minNearDistance && dist < maxNearDistance)
		{
			switch (typeMoving)
			{
				case ManagerFPCState.TypeMoving.Idle:
					stateAlertNear = true;
					break;
				case ManagerFPCState.TypeMoving.Walk:
					stateAlertNear = true;
					break;
				case ManagerFPCState.TypeMoving.Run:
					stateAlertNear = true;
					break;
				case ManagerFPCState.TypeMoving.Crawl:
					if (isBehind)
					{
						stateAlertFar = false;
					}
					break;
				case ManagerFPCState.TypeMoving.Stealthily:
					stateAlertFar = true;
					break;
			}
		}

		// The alert is broadcast from the grandparent, taken as the flock root; the sender
		// receives its own message too.
		if (stateAlertFar && transform.parent != null && transform.parent.parent != null)
		{
			transform.parent.parent.gameObject.BroadcastMessage("OnSomeAnimalFarLerting", transform);
		}

		if (stateAlertNear && transform.parent != null && transform.parent.parent != null)
		{
			transform.parent.parent.gameObject.BroadcastMessage("OnSomeAnimalNearLerting", transform);
		}
	}

	/// <summary>
	/// Any damage sends the bird straight into the sprint and alerts the flock, bypassing the
	/// look-around phase.
	/// </summary>
	private void DelegateDamage(Player player, int valueDamage)
	{
		managerBotState.SetState(ManagerBotState.State.Run);
		animator.SetBool(stateAlerness, false);
		stateAnimal = StateAnimal.AlernessSprint;
		lastPos = Vector3.zero;
		isRunning_zigzag = false;
		isMove = true;
		if (transform.parent != null && transform.parent.parent != null)
		{
			transform.parent.parent.gameObject.BroadcastMessage("OnSomeAnimalNearLerting", transform);
		}
	}

	// Все близлежащие животные из стада должны это получить
	private void OnSomeAnimalFarLerting(Transform transformSomeAnimal)
	{
		float dist = Vector3.Distance(transform.position, transformSomeAnimal.position);
		// Only flock members within 15 units react to a broadcast alert.
		if (dist <= 15f)
			stateAlertFar = true;
	}

	private void OnSomeAnimalNearLerting(Transform transformSomeAnimal)
	{
		float dist = Vector3.Distance(transform.position, transformSomeAnimal.position);
		if (dist <= 15f)
			stateAlertNear = true;
	}

	#region AI -> NavMeshAgent + Player

	public UnityEngine.NavMeshAgent agent { get; private set; } // the navmesh agent required for the path finding
	public ThirdPersonCharacter character { get; private set; }
	public Transform trEndPositionTest;
	private Transform trlastPoint;
	private float lastTime;
	private bool walkOrIdle;
	private int countWalkOrIdle;

	private UnityEngine.NavMeshPath navMeshPath; // Путь вычислений для поиска пути

	private Vector3 lastPos;

	private float lastSingleWalkingTime;
	private bool isSingleWalking;
	private float changeDistanceTime;
	public float singleWalkingTime = 10;

	/// <summary>
	/// Animation callback at the end of the alert clip; it starts the flee.
	/// </summary>
	public void OnStateEnd_Alerness()
	{
		managerBotState.SetState(ManagerBotState.State.Run);
		isMove = true;
		stateAnimal = StateAnimal.AlernessSprint;
		isRunning_zigzag = false;
		isMove = true;
		lastPos = Vector3.zero;
	}

	public void OnStateEnter_Death()
	{
		isMove = false;
	}

	public void OnPlayerShot()
	{
	}

	public void OnEgerMoving()
	{
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (player == null)
			return;

		if (player.isDeath)
			return;

		// Проверяем, что и timing выпал нужный 15 сек
		if (Time.time - lastTime > 15f)
		{
			lastTime = Time.time;
			if (collision.collider.CompareTag("Bot"))
			{
				if (trlastPoint != null)
				{
					// Перегенерируем trlastPoint
					if (UnityEngine.Random.Range(0, 100) > 80)
					{
						trlastPoint = pathWayPoints.GetRandomPoint(player.heightPlayerFromground);
						endpos = trlastPoint.position;
					}
				}
			}
		}
	}

	#endregion
}
