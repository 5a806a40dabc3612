/*
 * Controls a falling Spine-animated character: StartPers must run first, since only its first call
 * caches components, child objects and the GameControll reference; later calls just reset the run.
 * PersUpdate advances one frame with Time.deltaTime. It moves a string-keyed animation state
 * machine forward, reads swipes through Swipe or the accelerometer to set a horizontal target, and
 * lowers the body at a lerped speed. It also keeps the body inside easing side borders, checks
 * trap backgrounds, and smooths the tilt. Other code asks for an animation by writing
 * persTargetAnimState, and ChangeAnim applies it when PersUpdate sees a mismatch. Hit points go
 * through PersChangeHP, which also sets body scale and starts the death animations; PersUpdate
 * calls game.EndGame when those finish.
 */
using UnityEngine;
using Spine.Unity;
public class PersControll : MonoBehaviour
{
	[Header("Параметры для смены баланса игры:")]
	[Tooltip("Стартовая позиция персонажа, относительно центра. Чем больше тем выше")]
	[Space()]
	public int startPosY;
	[Tooltip("Базовая скорость персонажа")]
	public float persBaseTargetSpeed;//базовая скорость перса
	[Tooltip("На сколько увеличится скорость за каждый этап")]
	public float persBaseSpeedUpPerCU;//на сколько увеличится скорость за каждый этап
	[Tooltip("ускорение с которым персонаж отрывается от экрана. При замедлении/ускорении")]
	public float persAccelY;//ускорение с которым персонаж отрывается от экрана. При замедлении/ускорении
	[Tooltip("ускорение с которым персонаж возвращается на позицию относительно экрана. При замедлении/ускорении")]
	public float persAccelY_2;//ускорение с которым персонаж возвращается на позицию относительно экрана. При замедлении/ускорении
	[Tooltip("время действия ускорения и замедления")]
	public float accelTimer; //время действия ускорения и замедления
	[Tooltip("насколько увеличится/уменьшится скорость при ускорении/земедлении")]
	public float accelSpeedChangeY;//насколько увеличится/уменьшится скорость при ускорении/земедлении
	[Tooltip("Если флаг включен, то accelSpeedChangeY это значение относительно persBaseTargetSpeed. Т.е. замедление/ускорение будет динамически меняться с той же пропорцией. Если фалг выключен, то значение accelSpeedChangeY будет постоянным")]
	public bool accelSCYProportional;//Если флаг включен, то accelSpeedChangeY это значение относительно persBaseTargetSpeed. Т.е. замедление/ускорение будет динамически меняться с той же пропорцией. Если фалг выключен, то значение accelSpeedChangeY будет постоянным
	[Tooltip("насколько перс сместится относительно экрана при ускорении/земедлении")]
	public float persAccelDistance;//насколько перс сместится относительно экрана при ускорении/земедлении
	[Tooltip("скорость с которой перса отталкивает граница экрана")]
	public float fonBordersChangeSpeed;//скорость с которой перса отталкивает граница экрана
	[Tooltip("при какой площади столкнвоения перса с преградой будет смерть")]
	[Range(0.01f, 1f)]
	public float persMaxAreaTrapDamagePercent;
	[Tooltip("сколько теряется хп за этап на базовой скорости")]
	public float persHPDamagePerCU;//сколько теряется хп за этап на базовой скорости
	[Tooltip("ускорение потери хп при трении перса о границу экрана")]
	public float persHPDamageWallAccel;//ускорение потери хп при трении перса о границу экрана
	[Tooltip("процент потери хп при столкновении со снарядом")]
	[Range(0f, 1f)]
	public float persHPPercentDamageShoot;
	[Tooltip("минимальынй размер персонажа")]
	[Range(0f, 1f)]
	public float minPersScaleSize;//минимальынй размер персонажа
	[Tooltip("максимальный размер анимации разбития персонажа")]
	[Range(0f, 1f)]
	public float maxPersCollisionAnimScale;//максимальный размер анимации разбития персонажа
	[Tooltip("максимальный угол поворота персонажа. в градусах")]
	public float basePersRotationMax;//максимальный угол поворота перса
	[Tooltip("скорость поворота персонажа")]
	public float persRotationSpeed;//скокрость поворота перса
	[Tooltip("Настройки отдельных персонажей")]
	public PersTypesProps persTypesProps;//props для персонажей
	[Tooltip("Чувствительность свайп управления по У")]
	public float minMovementY;//минимальное растояние  свайпа по У
	[Tooltip("Скорость смещения перса по Х")]
	public float persSpeedX;//скорость смещения перса по Х
	[Tooltip("чувствительность аселерометра")]
	public float acclerationControlSpeed;//скорость смещения перса по Х при движении телефона
	[Tooltip("персонаж не может умереть")]
	public bool cantDie;//выключить смерть перса
	[Space()]
	[Header("Параметры не влияющие на баланс игры:")]
	public float persStartSpeed;//скорость перса при начале прыжка
	public SkeletonAnimation sAnim;//ссылка на спайн
	/// <summary>
	/// Added to the lerp target speed each frame; StartPers zeroes it.
	/// </summary>
	public float persSpeedUpPerCU;//текущее ускорение перса
	public float persCurrentSpeed;//текущая скорость персонажа
	public GameObject startDesk;//стол который убераися при первом ускорении в сторону + и оставляет тень перса
	public GameObject startCloud;//облачко при старте
	/// <summary>
	/// Vertical offset added to the position each frame and taken off again the next frame, so it
	/// acts as a displacement rather than a speed.
	/// </summary>
	public float persPosYFix;//коррекция позиции перса по У при ускорении/замедлении
	public string persTargetAnimState;//целевая анимация
	/// <summary>
	/// x is the inset of the left border and y the inset of the right border; currentMaxPosX eases
	/// toward these.
	/// </summary>
	public Vector2 targetMaxPosX;//целевые границы границы
	public Transform persCenterObject;//центр перса
	/// <summary>
	/// Vertical distance from the root to the center child, recomputed at the start of every
	/// PersUpdate so it follows scale changes.
	/// </summary>
	public float persRadius;//радиус перса
	public bool persDeath;//умер персонаж или нет
	public float persHP;//текущее кол-во хп перса
	/// <summary>
	/// Value 1 marks "no wall contact"; during contact it is kept above 1.
	/// </summary>
	public float curPersHPDWallAccel;//текущее ускорение потери хп при трении перса о границу экрана. когда соприкоснулся равно 1
	public Spine.TrackEntry trackEntry;//ссылка на спайн анимацию
	public string persAnimState;//текущая анимация
	/// <summary>
	/// While it is false, PersUpdate re-applies the current hole animation; ChangeAnim sets it back
	/// to true.
	/// </summary>
	public bool persAnimHoleStart = true;//флаг анимации падения в ямку. ставиться в false когда вышла нужная самая глубокая часть ямки
	public PersParams curPersParam;//ининциливанные параметры персонажа
	public ParticleSystem particlePers;//ссылка на ссылка на партиклы каплю под пером
	private float persTargetSpeed;//целевая скорость перса
	/// <summary>
	/// Captured once on the first StartPers and used to restore persBaseTargetSpeed on every reset.
	/// </summary>
	public float persBaseTargetSpeedSave;//базовая целевая скорости перса. но уже с учетом родителя
	private bool endJump;//закончила анимация начального прыжка
	private bool startFall;//начал падать
	private Vector2 StartPos;//старотовая позиция для свайп управления
	public float targetPositionX;//целевое смещение по Х
	/// <summary>
	/// Part of the current swipe's x distance already added to targetPositionX, so each frame only
	/// the new increment is applied.
	/// </summary>
	private float tempDistanceToMove;//временное смещение по Х
	private float curPersAccel;//текущее замедление/ускорение
	private float curAccelTimer;//текущее время замедления/ускорения
	private Vector2 currentMaxPosX;//текущие макс позиции для левой и правой границы карты
	/// <summary>
	/// Added to persBaseTargetSpeed during a brake (negative) or boost (positive); cleared when the
	/// timer runs out.
	/// </summary>
	private float accelBaseSpeed;//базовая скорость для ускорения/замедленяи
	/// <summary>
	/// Set by the first brake or boost and cleared only by StartPers or ResumePers; it turns on the
	/// persPosYFix displacement.
	/// </summary>
	private bool useSwipeY;//использовать или нет текущее ускорение/замедление. Т.е. списывать со здоровья или нет
	private GameControll game;//сслылка на Controll
	private float persScale;//размер перса
	private float targetPersRotation;//целевой угол поворота перса
	private float currentPersRotation;//текущий угол поворота перса
	/// <summary>
	/// Allows the one-time clamp of persCurrentSpeed down to base speed the first time the
	/// displacement starts.
	/// </summary>
	private bool startAccelFix;//фикс первоначального ускорения
	private float calculatedAccelSpeedChangeY;//расчетное accelSpeedChangeY
	private float coefAccelSpeedChangeY;//коэффициент используемый в проп замедление/ускорение
	/// <summary>
	/// Counts up through three stages of helpTimer length; the value frozen during a help pause
	/// decides which gesture Swipe accepts.
	/// </summary>
	private float timerForHelp;//таймер для помощи
	private Audio audioScr;//аудио
	private AudioSource aWall;//звук трения о границы
	private Transform trapFon;//ссылка на фон
	/// <summary>
	/// Either 0.2 (partial overlap) or 1 (full overlap) in the trap checks.
	/// </summary>
	private float damageArea;//значения от 0.1 до 1 означют площадь на которую столкнулся перс с преградой
	/// <summary>
	/// Resets the character for a new run. The caching block runs only while sAnim is null, so the
	/// GameControll passed in is kept only from that first call, and later calls can omit it.
	/// </summary>
	public void StartPers(GameControll g = null)
	{
		if (sAnim == null)
		{
			sAnim = GetComponent<SkeletonAnimation>();
			// Relies on child order: child 0 is the center marker and child 1 holds the drop
			// particle system.
			persCenterObject = transform.GetChild(0);
			particlePers = transform.GetChild(1).GetComponent<ParticleSystem>();
			persBaseTargetSpeedSave = persBaseTargetSpeed;
			game = g;
			// Ratio kept for proportional mode; it is computed from the inspector base speed
			// before any run changes it.
			coefAccelSpeedChangeY = persBaseTargetSpeed / accelSpeedChangeY;
			startCloud.transform.position = new Vector2(startCloud.transform.position.x, startPosY * GD.coefHW);
			startDesk.transform.position = new Vector2(startDesk.transform.position.x, 80 + startPosY * GD.coefHW);
			audioScr = Camera.main.GetComponent<Audio>();
			aWall = GetComponent<AudioSource>();
		}
		//загружаем параметры персонажа
		curPersParam = new PersParams();
		// Copies the tuning of the selected character, indexed through GD.persOrder[GD.curPers];
		// persName is not copied.
		curPersParam.hpLoss = persTypesProps.persParams[GD.persOrder[GD.curPers]].hpLoss;
		curPersParam.hpFricLoss = persTypesProps.persParams[GD.persOrder[GD.curPers]].hpFricLoss;
		curPersParam.hpSpeedChange = persTypesProps.persParams[GD.persOrder[GD.curPers]].hpSpeedChange;
		curPersParam.persAccelTimer = persTypesProps.persParams[GD.persOrder[GD.curPers]].persAccelTimer;
		curPersParam.trapHpDamage = persTypesProps.persParams[GD.persOrder[GD.curPers]].trapHpDamage;
		curPersParam.flyTrapHpDamage = persTypesProps.persParams[GD.persOrder[GD.curPers]].flyTrapHpDamage;
		curPersParam.trapCantKill = persTypesProps.persParams[GD.persOrder[GD.curPers]].trapCantKill;
		//
		sAnim.initialSkinName = GD.persAnimNames[GD.persOrder[GD.curPers]];//даем имя скина возможное потом
		sAnim.Initialize(true);//переинициализируем скелет
		// The non-looping jump is set and then frozen by timeScale 0; PersUpdate moves on to
		// falling only after this track reaches its end.
		trackEntry = sAnim.AnimationState.SetAnimation(0, "game_jump_down", false);//запускаем спешл анимацию
		sAnim.Update(0);
		sAnim.timeScale = 0;//ставилм скейл на 0 чтобы персонаж стоял на месте
		persAnimState = "game_jump_down";//даем начальную анимцаию
		persTargetAnimState = persAnimState;
		transform.position = new Vector2(0, 75 + startPosY * GD.coefHW);//начальная позция перса
		endJump = false;
		startFall = false;
		startDesk.SetActive(false);//выключен стол и его тень
		persCurrentSpeed = 0;
		targetPositionX = 0;
		tempDistanceToMove = 0;
		curAccelTimer = 0;
		persPosYFix = 0;
		persSpeedUpPerCU = 0;
		currentMaxPosX = new Vector2(0, 0);
		// Restore base speed from the saved value before deriving the target, so per-run changes
		// don't carry over.
		persBaseTargetSpeed = persBaseTargetSpeedSave;
		persTargetSpeed = persBaseTargetSpeed;
		accelBaseSpeed = 0;
		useSwipeY = false;
		persAnimHoleStart = true;
		persDeath = false;
		curPersHPDWallAccel = 1;
		// persDeath is already false and HP was at most 100, so adding 100 clamps to 100 or lands
		// exactly on 100, and both give scale 1.
		PersChangeHP(100);//сбрасываем хп
		transform.localScale = new Vector3(1, 1, 1);//размер перса
		// Radius is read after the scale is reset to 1, so it matches full size.
		persRadius = persCenterObject.position.y - transform.position.y;
		gameObject.SetActive(true);
		currentPersRotation = 0;
		targetPersRotation = 0;
		startAccelFix = true;
		transform.eulerAngles = Vector3.zero;
		//ставим таймер помощи
		if (GD.useHelp [0] == 0) {
			timerForHelp = 0;
		}else if(GD.useHelp [1] == 0){
			timerForHelp = GD.helpTimer;
		}else if(GD.useHelp [2] == 0){
			timerForHelp = GD.helpTimer*2;
		}else{
			timerForHelp = GD.helpTimer*3;
		}
		var main = particlePers.main;
		main.startColor = GD.persDropColors [GD.persOrder[GD.curPers]];
	}
	/// <summary>
	/// Revives the character in place after death: falling animation, full HP and cleared brake or
	/// boost state.
	/// </summary>
	public void ResumePers(){
		persAnimState = "game_falling";//даем начальную анимцаию
		persTargetAnimState = persAnimState;
		trackEntry = sAnim.AnimationState.SetAnimation(0, persAnimState, true);//запускаем спешл анимацию
		sAnim.Update(0);
		gameObject.SetActive(true);
		transform.eulerAngles = Vector3.zero;
		// Scale zero is replaced at once by PersChangeHP(1000), which clamps HP to 100, sets scale
		// 1 and clears persDeath.
		transform.localScale = Vector3.zero;
		// Removes the current displacement before zeroing it, so the body stays where the
		// undisplaced motion would put it.
		transform.position = new Vector2(transform.position.x, transform.position.y-persPosYFix);
		curAccelTimer = 0;
		accelBaseSpeed = 0;
		persPosYFix = 0;
		useSwipeY = false;
		PersChangeHP(1000);//сбрасываем хп
		particlePers.Play ();
	}
	/// <summary>
	/// One frame step. The animation transitions run first, so a state finished this frame is
	/// switched at once; target states set later in the frame are applied on the next call.
	/// </summary>
	public void PersUpdate(){
		persRadius = persCenterObject.position.y-transform.position.y;
		#region смена анимации
		if (trackEntry != null)
		{
			// Only non-looping tracks that have reached AnimationEnd trigger a transition; looping
			// states change only when other code sets a new target.
			if(!trackEntry.loop && trackEntry.AnimationTime >= trackEntry.AnimationEnd)
			{
				// Enter animations lead into their looping state, and exit, hole and collision
				// animations return to falling. The two death animations call game.EndGame, with
				// the state left unchanged.
				switch (persAnimState)
				{
				case "game_jump_down":
					persTargetAnimState = "game_falling";
					endJump = true;
					persCurrentSpeed = persStartSpeed;
					break;
				case "game_braking_enter":
					persTargetAnimState = "game_braking";
					break;
				case "game_braking_exit":
					persTargetAnimState = "game_falling";
					break;
				case "game_acceleration_enter":
					persTargetAnimState = "game_acceleration";
					break;
				case "game_acceleration_exit":
					persTargetAnimState = "game_falling";
					break;
				case "game_hole_left":
					persTargetAnimState = "game_falling";
					break;
				case "game_hole_right":
					persTargetAnimState = "game_falling";
					break;
				case "game_collision_right":
					persTargetAnimState = "game_falling";
					break;
				case "game_collision_left":
					persTargetAnimState = "game_falling";
					break;
				case "game_collision":
					game.EndGame ("end_game_cry_tears", 0);
					break;
				case "game_zilch":
					game.EndGame ("end_game_neutral", 1);
					break;
				default:
					break;
				}
			}
		}
		if (persTargetAnimState != persAnimState)
		{
			ChangeAnim();
		}else if (persAnimState == "game_hole_right" || persAnimState == "game_hole_left"){
			if (!persAnimHoleStart) {
				ChangeAnim();
			}
		}
		// The friction sound loops while either abrasion state is active and GD.sndOff is 0, and
		// stops as soon as the state changes.
		if (persAnimState == "game_abrasion_left" || persAnimState == "game_abrasion_right") {
			if (!aWall.isPlaying && GD.sndOff == 0) {
				aWall.Play ();
			}
		} else {
			if (aWall.isPlaying) {
				aWall.Stop ();
			}
		}
		#endregion
		#region условия бездействия перса
		// endJump becomes true when the jump animation ends; the one-time setup below then waits
		// until ChangeAnim has actually applied falling.
		if(endJump){	//когда закончился сольде
			if(!startFall){ //оболачко исчезнует
				if (trackEntry.Animation.name == "game_falling") {
					startFall = true;
					startDesk.SetActive (true);//появится полностью стол
					// Shifts the body down 70 at the start of the fall, together with showing the
					// desk and starting the drop particles.
					transform.position = new Vector2(transform.position.x, transform.position.y-70);//корректируем немного позцию перса
					particlePers.Play ();
					// Reports achievement index 43 through GameControll only while its
					// GD.achieveComplete entry is still 0.
					if (GD.achieveComplete [43] == 0) {
						Camera.main.GetComponent<GameControll>().ChangeAchieveData(new int[]{43}, 1, true);
					}
				}
			}
			// All movement, help timing, border and trap logic below also requires game.helpPause
			// to be off, so the character and help timer freeze during a help pause.
			if (startFall && !persDeath) {//перс начал падать и не умер
					//трансформации
					Swipe();//свайп движение
					if(!game.helpPause){//если не включена на паузе помощь
					if (GD.accelOff == 0) {//если включен акселерометр
							targetPositionX = targetPositionX + Input.acceleration.x * Time.deltaTime * acclerationControlSpeed;
							// Keeps the tilt target inside the current borders: e.g. scW 720 and
							// right inset 100 give a maximum x of 260.
							if (targetPositionX >= (GD.scW / 2 - currentMaxPosX.y)) {
								targetPositionX = (GD.scW / 2 - currentMaxPosX.y);
							} else if (targetPositionX < -(GD.scW / 2 - currentMaxPosX.x)) {
								targetPositionX = -(GD.scW / 2 - currentMaxPosX.x);
							}

							// A 0.1 dead zone on tilt: beyond it the body leans half the max angle
							// and the tilt hint is dismissed and marked used.
							if (Input.acceleration.x > 0.1) {
								targetPersRotation = basePersRotationMax / 2;
								if (GD.useHelp [0] == 0) {
									GD.useHelp [0] = 1;
									game.save.SaveGame ();
								}
								game.ActiveHelp (false, 3);
							} else if (Input.acceleration.x < -0.1) {
								targetPersRotation = -basePersRotationMax / 2;
								if (GD.useHelp [0] == 0) {
									GD.useHelp [0] = 1;
									game.save.SaveGame ();
								}
								game.ActiveHelp (false, 3);
							} else {
								targetPersRotation = 0;
							}
						}
					//хелп
					if(timerForHelp < GD.helpTimer){
						// Each stage adds Time.deltaTime until its threshold, then shows hint 2 or
						// 3 (by GD.accelOff), then 0, then 1, but only if that hint is still
						// unused.
						timerForHelp +=Time.deltaTime;
						// Only this first stage clamps to exactly helpTimer, because Swipe accepts
						// horizontal swipes during a help pause only when timerForHelp ==
						// GD.helpTimer.
						if (timerForHelp >= GD.helpTimer) {
							timerForHelp = GD.helpTimer;
							print("help 1 ");
							if (GD.useHelp [0] == 0) {
								if (GD.accelOff == 1) {
									game.ActiveHelp (true, 2);
								} else {
									game.ActiveHelp (true, 3);
								}
							}
						}
					}else if(timerForHelp < GD.helpTimer*2){
						timerForHelp +=Time.deltaTime;
						if (timerForHelp >= GD.helpTimer*2) {
							print("help 2");
							if (GD.useHelp [1] == 0) {
								game.ActiveHelp (true, 0);
							}
						}
					}else if (timerForHelp < GD.helpTimer*3){
						timerForHelp +=Time.deltaTime;
						if (timerForHelp >= GD.helpTimer*3) {
							print("help 3");
							if (GD.useHelp [2] == 0) {
								game.ActiveHelp (true, 1);
							}
						}
					} //хелп
					// Uses persAccelY while a brake or boost runs and persAccelY_2 while
					// returning.
					if(curAccelTimer>0){
						curPersAccel = persAccelY;
					}else{
						curPersAccel = persAccelY_2;
					}
					// Example: base 300, accelBaseSpeed -100 and hpSpeedChange 0.1 give (300 -
					// 100) * 1.1 = 220.
					persTargetSpeed = persBaseTargetSpeed+accelBaseSpeed;
					persTargetSpeed = persTargetSpeed + persTargetSpeed * curPersParam.hpSpeedChange;
					// Exponential approach: each frame closes the fraction curPersAccel *
					// deltaTime of the gap to the target plus persSpeedUpPerCU.
					persCurrentSpeed = Mathf.Lerp (persCurrentSpeed, persTargetSpeed+persSpeedUpPerCU, curPersAccel * Time.deltaTime);
					// Undo last frame's displacement before recomputing it, so the offset never
					// builds up.
					if (useSwipeY){
						transform.position = new Vector2(transform.position.x, transform.position.y-persPosYFix);
						// Runs once per StartPers: on the first displaced frame it drops a speed
						// above base back to base.
						if(persPosYFix ==0 && persCurrentSpeed > persBaseTargetSpeed && startAccelFix){
							persCurrentSpeed = persBaseTargetSpeed;
							startAccelFix = false;
						}
						if(accelSCYProportional){
							calculatedAccelSpeedChangeY = persBaseTargetSpeed/coefAccelSpeedChangeY;
						}else{
							calculatedAccelSpeedChangeY = accelSpeedChangeY;
						}
						// Positive while slower than base, which lifts the body: e.g. base 300,
						// current 250, change 100, distance 50 and GD.coefHW 1 give 25.
						persPosYFix = (persBaseTargetSpeed-persCurrentSpeed)/calculatedAccelSpeedChangeY * (persAccelDistance*GD.coefHW);
					}
					transform.position = new Vector2(transform.position.x, transform.position.y - persCurrentSpeed * Time.deltaTime + persPosYFix);

					// When the timer expires, the exit animation is picked by whether the target
					// was below base, and accelBaseSpeed returns to 0 so speed lerps back.
					if(curAccelTimer>0){//таймер замедления/ускорения
						curAccelTimer -= Time.deltaTime;
						if (curAccelTimer <= 0) {
							if(persTargetSpeed<persBaseTargetSpeed){
								persTargetAnimState = "game_braking_exit";
							}else{
								persTargetAnimState = "game_acceleration_exit";
							}
							accelBaseSpeed = 0;
						}
					}

					// Each border inset moves toward its target at fonBordersChangeSpeed and is
					// clamped so it doesn't overshoot.
					if(currentMaxPosX.x>targetMaxPosX.x){ //смещение границ по Х
						currentMaxPosX.x -= fonBordersChangeSpeed*Time.deltaTime;
						if(currentMaxPosX.x < targetMaxPosX.x){
							currentMaxPosX.x = targetMaxPosX.x;
						}
					}
					if(currentMaxPosX.x<targetMaxPosX.x){
						currentMaxPosX.x += fonBordersChangeSpeed*Time.deltaTime;
						if(currentMaxPosX.x > targetMaxPosX.x){
							currentMaxPosX.x = targetMaxPosX.x;
						}
						//ловушка для левой стороны
						if (Camera.main.GetComponent<MoveCamera>().trapFon != null) {
							// While the left border moves inward, check the trap background. A hit
							// needs the center within persRadius of the new border and the body's
							// bottom at or below the trap sprite's top minus trapFonDisY.
							trapFon = Camera.main.GetComponent<MoveCamera>().trapFon;
							if ((persCenterObject.position.x + GD.scHalfW - targetMaxPosX.x - persRadius) < 0) {
								if (persCenterObject.position.y - persRadius <= trapFon.position.y + trapFon.GetComponent<SpriteRenderer> ().sprite.bounds.size.y / 2 - Camera.main.GetComponent<MoveCamera> ().trapFonDisY) {
									// Partial hit (0.2) when the border has passed the center by
									// at most one radius, otherwise a full hit (1).
									if (targetMaxPosX.x - (persCenterObject.position.x + GD.scHalfW) <= persRadius) {
										damageArea = 0.2f;
									} else {
										damageArea = 1;
									}
									// Loss = damageArea * 100 * (1 - trapHpDamage), e.g. a full
									// hit with trapHpDamage 0.25 takes 75 HP; game_collision is
									// the death animation.
									PersChangeHP (-damageArea*100 + (damageArea*100*curPersParam.trapHpDamage), "game_collision");
									// A large enough hit, or one that empties HP, also takes 100
									// more; a hit that is survived snaps the border and puts the
									// body radius + 10 inside it.
									if (damageArea >= persMaxAreaTrapDamagePercent || persHP <= 0) {
										PersChangeHP (-100, "game_collision");
									} else {
										persTargetAnimState = "game_collision_left";
										currentMaxPosX.x = targetMaxPosX.x;
										transform.position = new Vector2 (-GD.scHalfW + targetMaxPosX.x + persRadius + 10, transform.position.y);
										targetPositionX = transform.position.x;
									}
									// On death the body is placed on the top edge of the trap
									// sprite.
									if (persHP <= 0) {
										transform.position = new Vector2 (transform.position.x, trapFon.position.y + trapFon.GetComponent<SpriteRenderer> ().sprite.bounds.size.y / 2 - Camera.main.GetComponent<MoveCamera> ().trapFonDisY);
									}
								}
							}
						} //конец ловушки для левой стороны
					}
					if(currentMaxPosX.y>targetMaxPosX.y){ 
						currentMaxPosX.y -= fonBordersChangeSpeed*Time.deltaTime;
						if(currentMaxPosX.y < targetMaxPosX.y){
							currentMaxPosX.y = targetMaxPosX.y;
						}
					}
					if(currentMaxPosX.y<targetMaxPosX.y){
						currentMaxPosX.y += fonBordersChangeSpeed*Time.deltaTime;
						if(currentMaxPosX.y > targetMaxPosX.y){
							currentMaxPosX.y = targetMaxPosX.y;
						}
						//ловушка для правой стороны
						if (Camera.main.GetComponent<MoveCamera>().trapFon != null && Camera.main.GetComponent<MoveCamera>().trapFonNum == 12) {
							trapFon = Camera.main.GetComponent<MoveCamera>().trapFon;
							if ((GD.scHalfW - (persCenterObject.position.x + targetMaxPosX.y + persRadius)) < 0) {
								if (persCenterObject.position.y - persRadius <= trapFon.position.y + trapFon.GetComponent<SpriteRenderer> ().sprite.bounds.size.y / 2 - Camera.main.GetComponent<MoveCamera> ().trapFonDisY) {
									if (targetMaxPosX.y - (GD.scHalfW - persCenterObject.position.x) <= persRadius) {
										damageArea = 0.2f;
									} else {
										damageArea = 1;
									}
									PersChangeHP (-damageArea*100 + (damageArea*100*curPersParam.trapHpDamage), "game_collision");
									if (damageArea >= persMaxAreaTrapDamagePercent || persHP <= 0) {
										PersChangeHP (-100, "game_collision");
									} else {
										persTargetAnimState = "game_collision_right";
										currentMaxPosX.y = targetMaxPosX.y;
										transform.position = new Vector2 (GD.scHalfW - targetMaxPosX.y - persRadius - 10, transform.position.y);
										targetPositionX = transform.position.x;
									}
									if (persHP <= 0) {
										transform.position = new Vector2 (transform.position.x, trapFon.position.y + trapFon.GetComponent<SpriteRenderer> ().sprite.bounds.size.y / 2 - Camera.main.GetComponent<MoveCamera> ().trapFonDisY);
									}
								}
							} else if (persCenterObject.position.y - persRadius <= trapFon.position.y + trapFon.GetComponent<SpriteRenderer> ().sprite.bounds.size.y / 2 - Camera.main.GetComponent<MoveCamera> ().trapFonDisY) {
								// With no overlap but the body level with the trap top, the right
								// border jumps straight to its target.
								currentMaxPosX.y = targetMaxPosX.y;
							}
						} //конец ловушки для правой стороны
					}

					// Only x is lerped, so vertical motion above is left unchanged.
					transform.position = new Vector2(Vector2.Lerp(transform.position, new Vector2(targetPositionX, transform.position.y),persSpeedX*Time.deltaTime).x,transform.position.y);//смещение по Х направлению свайпа
					//столкновение с левой грнаицей
					bool isPersFWallColl = false;
					// Contact begins 10 units before the hard limit at border + 3/4 radius: e.g.
					// scW 720, inset 0 and radius 40 give a limit of -330 and contact from -320.
					if(transform.position.x <= - (GD.scW / 2 - currentMaxPosX.x) + persRadius - persRadius / 4 + 10)
					{
						isPersFWallColl = true;
						//обрезка столкновения с грнаицей
						if (transform.position.x <= - (GD.scW / 2 - currentMaxPosX.x) + persRadius - persRadius / 4) {
							// The hard clamp, which also resets targetPositionX so input can't
							// keep pushing into the wall.
							transform.position = new Vector2 (-(GD.scW / 2 - currentMaxPosX.x) + persRadius - persRadius / 4, transform.position.y);
						}
						targetPositionX = transform.position.x;
						// Abrasion only replaces falling, so brake, boost, collision and death
						// animations are not interrupted.
						if (persAnimState != "game_abrasion_left" && persTargetAnimState == "game_falling") {
							persTargetAnimState = "game_abrasion_left";
						}
					}else{
						if (persAnimState == "game_abrasion_left" || persTargetAnimState == "game_abrasion_left") {
							persTargetAnimState = "game_falling";
						}
					}
					//столкновение с правой грнаицей
					if(transform.position.x >= (GD.scW / 2 - currentMaxPosX.y) - persRadius + persRadius / 4 - 10)
					{
						// Mirror of the left-wall test, using the right inset.
						isPersFWallColl = true;
						//обрезка столкновения с грнаицей
						if (transform.position.x >= (GD.scW / 2 - currentMaxPosX.y) - persRadius + persRadius / 4) {
							transform.position = new Vector2 ((GD.scW / 2 - currentMaxPosX.y) - persRadius + persRadius / 4, transform.position.y);
						}
						targetPositionX = transform.position.x;
						if (persAnimState != "game_abrasion_right" && persTargetAnimState == "game_falling") {
							persTargetAnimState = "game_abrasion_right";
						}
					}else{
						if (persAnimState == "game_abrasion_right" || persTargetAnimState == "game_abrasion_right") {
							persTargetAnimState = "game_falling";
						}
					}
					// Set once on the first frame of contact; the floor at 1.01 keeps it apart
					// from 1, the no-contact marker (e.g. 1.5 * 0.5 = 0.75 becomes 1.01).
					if (isPersFWallColl) {//если есть столкновение с любой границей
						if (curPersHPDWallAccel == 1f) {//если ускорение потери хп у перса еще не поменяно
							curPersHPDWallAccel = persHPDamageWallAccel * curPersParam.hpFricLoss;
							if(curPersHPDWallAccel < 1f){
								curPersHPDWallAccel = 1.01f;
							}
						}
					}else{
						if (curPersHPDWallAccel > 1f) {
							curPersHPDWallAccel = 1;
						}
					}
					//плавный яхон перса
					if(currentPersRotation > targetPersRotation){
						currentPersRotation -= persRotationSpeed*Time.deltaTime;
						if(currentPersRotation < targetPersRotation){
							currentPersRotation = targetPersRotation;
						}
					}
					if(currentPersRotation < targetPersRotation){
						currentPersRotation += persRotationSpeed*Time.deltaTime;
						if(currentPersRotation > targetPersRotation){
							currentPersRotation = targetPersRotation;
						}
					}

					// Only the z angle is driven, so the lean is a 2D tilt.
					transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentPersRotation);
					}
			}
			else if (persDeath)
			{
				// A dead character keeps its place but its speed is zeroed.
				persCurrentSpeed = 0;
			}
		}
		#endregion
	}
	//управления
	void Swipe()
	{
		// Reads every touch into shared StartPos and tempDistanceToMove fields, so simultaneous
		// touches affect the same swipe state.
		foreach (Touch touch in Input.touches)
		{
			Vector2 fingerPos = touch.position;
			
			if (touch.phase == TouchPhase.Began) //if you touch the screen
			{
				StartPos = fingerPos;
				tempDistanceToMove = 0;
			}
			else if (touch.fingerId >= 0)
			{
				// Distance from the start point. Horizontal branches reset StartPos.y, so vertical
				// drift during a sideways drag doesn't build up into a brake or boost.
				Vector2 distanceToSwipe = fingerPos - StartPos;
				
				if ((touch.phase == TouchPhase.Stationary ||
				    touch.phase == TouchPhase.Moved))
				{
					// With the accelerometer off, the lean comes from this frame's new increment:
					// above 3 gives a half lean and above 30 a full lean.
					if(GD.accelOff == 1){
						if(distanceToSwipe.x - tempDistanceToMove > 3){
							if(distanceToSwipe.x- tempDistanceToMove > 30){
								targetPersRotation = basePersRotationMax;
							}else{
								targetPersRotation = basePersRotationMax/2;
							}
						}else if(distanceToSwipe.x- tempDistanceToMove < -3){
							if(distanceToSwipe.x- tempDistanceToMove < -30){
								targetPersRotation = -basePersRotationMax;
							}else{
								targetPersRotation = -basePersRotationMax/2;
							}
						}else{
							targetPersRotation = 0;
						}
					}
				    // Horizontal-dominant drags move the body; vertical-dominant ones can trigger
				    // brake or boost.
				    if (Mathf.Abs(distanceToSwipe.x) > Mathf.Abs(distanceToSwipe.y)) {
						// During a help pause, sideways swipes work only while the timer is frozen
						// exactly at the first stage, and they close hint 2.
						if(game.helpPause && timerForHelp == GD.helpTimer){
							if (GD.accelOff == 1) { 
					        print ("Swipe");
					        if (distanceToSwipe.x > 0) {
								StartPos.y = fingerPos.y;
								// Adds only the new part of the swipe: e.g. distance 50 with 20
								// already applied moves the target by 30 and tempDistanceToMove
								// becomes 50.
								targetPositionX = targetPositionX + distanceToSwipe.x-tempDistanceToMove;
								tempDistanceToMove = tempDistanceToMove + distanceToSwipe.x-tempDistanceToMove;
								if (targetPositionX >= (GD.scW / 2 - currentMaxPosX.y)) {
									targetPositionX = (GD.scW / 2 - currentMaxPosX.y);
								}
								if (GD.useHelp [0] == 0) {
									GD.useHelp [0] = 1;
									game.save.SaveGame ();
								}
								game.ActiveHelp (false, 2);
					        } else {
								StartPos.y = fingerPos.y;
								targetPositionX = targetPositionX + distanceToSwipe.x-tempDistanceToMove;
								tempDistanceToMove = tempDistanceToMove + distanceToSwipe.x-tempDistanceToMove;
								if (targetPositionX < -(GD.scW / 2 - currentMaxPosX.x)) {
									targetPositionX = -(GD.scW / 2 - currentMaxPosX.x);
								}
								if (GD.useHelp [0] == 0) {
									GD.useHelp [0] = 1;
									game.save.SaveGame ();
								}
								game.ActiveHelp (false, 2);
							}
							}
						}else if(!game.helpPause){ //если не включена на паузе помощь
							if (GD.accelOff == 1) { 
								if (distanceToSwipe.x > 0) {
									StartPos.y = fingerPos.y;
									targetPositionX = targetPositionX + distanceToSwipe.x-tempDistanceToMove;
									tempDistanceToMove = tempDistanceToMove + distanceToSwipe.x-tempDistanceToMove;
									if (targetPositionX >= (GD.scW / 2 - currentMaxPosX.y)) {
										targetPositionX = (GD.scW / 2 - currentMaxPosX.y);
									}
									if (GD.useHelp [0] == 0) {
										GD.useHelp [0] = 1;
										game.save.SaveGame ();
									}
								} else {
									StartPos.y = fingerPos.y;
									targetPositionX = targetPositionX + distanceToSwipe.x-tempDistanceToMove;
									tempDistanceToMove = tempDistanceToMove + distanceToSwipe.x-tempDistanceToMove;
									if (targetPositionX < -(GD.scW / 2 - currentMaxPosX.x)) {
										targetPositionX = -(GD.scW / 2 - currentMaxPosX.x);
									}
									if (GD.useHelp [0] == 0) {
										GD.useHelp [0] = 1;
										game.save.SaveGame ();
									}
								}
							} 
						}
				    }
				    else
				    {
						// A vertical drag levels the body and recomputes the speed change the same
						// way PersUpdate does.
						targetPersRotation = 0;
						if(accelSCYProportional){
							calculatedAccelSpeedChangeY = persBaseTargetSpeed/coefAccelSpeedChangeY;
						}else{
							calculatedAccelSpeedChangeY = accelSpeedChangeY;
						}
						// Unity touch y grows upward, so a finger moving up brakes. In a help
						// pause this works only in the second help stage; otherwise only when no
						// brake or boost is running.
						if (distanceToSwipe.y > minMovementY)
				        {
							if(game.helpPause){
								if(timerForHelp >= GD.helpTimer*2 && timerForHelp < GD.helpTimer*3){
									accelBaseSpeed = -calculatedAccelSpeedChangeY;
									// Duration is lengthened by the character's persAccelTimer
									// fraction.
									curAccelTimer = accelTimer + accelTimer * curPersParam.persAccelTimer;
									useSwipeY = true;
									persTargetAnimState = "game_braking_enter";
									if (GD.useHelp [1] == 0) {
										GD.useHelp [1] = 1;
										game.save.SaveGame ();
									}
									game.ActiveHelp (false, 0);
								}
							}else{
								if (curAccelTimer <= 0) {

									accelBaseSpeed = -calculatedAccelSpeedChangeY;
									curAccelTimer = accelTimer + accelTimer * curPersParam.persAccelTimer;
									useSwipeY = true;
									persTargetAnimState = "game_braking_enter";
									if (GD.useHelp [1] == 0) {
										GD.useHelp [1] = 1;
										game.save.SaveGame ();
									}
								}
							}
				        }
				        else if (distanceToSwipe.y < -minMovementY)
				        {
							// A finger moving down accelerates; in a help pause only from the
							// third help stage onward.
							if(game.helpPause){
								if(timerForHelp >= GD.helpTimer*3){
									accelBaseSpeed = calculatedAccelSpeedChangeY;
									curAccelTimer = accelTimer + accelTimer * curPersParam.persAccelTimer;
									useSwipeY = true;
									persTargetAnimState = "game_acceleration_enter";
									if (GD.useHelp [2] == 0) {
										GD.useHelp [2] = 1;
										game.save.SaveGame ();
									}
									game.ActiveHelp (false, 1);
								}
							}else{
								if (curAccelTimer <= 0) {
									accelBaseSpeed = calculatedAccelSpeedChangeY;
									curAccelTimer = accelTimer + accelTimer * curPersParam.persAccelTimer;
									useSwipeY = true;
									persTargetAnimState = "game_acceleration_enter";
									if (GD.useHelp [2] == 0) {
										GD.useHelp [2] = 1;
										game.save.SaveGame ();
									}
								}
							}
				        }

				    }
				}
				else if (touch.phase == TouchPhase.Ended ||
				         touch.phase == TouchPhase.Canceled)
				{
					// Ending or cancelling a touch clears the applied-distance counter and levels
					// the body.
					tempDistanceToMove = 0;
					targetPersRotation = 0;
				}
			}
		}
	}
	//менять анимацию
	void ChangeAnim(){
		// Applies persTargetAnimState. flipX is cleared first, so only the two mirrored states
		// leave the skeleton flipped. Looping states use loop = true, and one-shot states hand off
		// through PersUpdate's end-of-track switch.
		if(sAnim.skeleton.flipX)
		{
			sAnim.skeleton.flipX = false;
		}
		switch(persTargetAnimState)
		{
		case "game_falling":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, true);
			break;
		case "game_braking_enter":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			audioScr.PlaySnd (13, false);
			break;
		case "game_braking":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, true);
			break;
		case "game_braking_exit":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			break;
		case "game_acceleration_enter":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			audioScr.PlaySnd (12, false);
			break;
		case "game_acceleration":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, true);
			break;
		case "game_acceleration_exit":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			break;
		case "game_abrasion_left":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, true);
			break;
		case "game_abrasion_right":
			// The right abrasion reuses the left animation, mirrored.
			trackEntry = sAnim.AnimationState.SetAnimation(0, "game_abrasion_left", true);//ипользуем левую анимацию и переворачиваем
			sAnim.skeleton.flipX = true;
			break;
		case "game_hole_left":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			// Hole animations start 0.23 s into the track and reset persAnimHoleStart; the sound
			// depends on currentFon 1 to 5, and other values play none.
			trackEntry.trackTime = 0.23f;
			persAnimHoleStart = true;
			switch (Camera.main.GetComponent<MoveCamera> ().currentFon) {
			case 1:
				audioScr.PlaySnd (14, false);
				break;
			case 2:
				audioScr.PlaySnd (15, false);
				break;
			case 3:
				audioScr.PlaySnd (16, false);
				break;
			case 4:
				audioScr.PlaySnd (17, false);
				break;
			case 5:
				audioScr.PlaySnd (18, false);
				break;
			}
			break;
		case "game_hole_right":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			trackEntry.trackTime = 0.23f;
			persAnimHoleStart = true;
			switch (Camera.main.GetComponent<MoveCamera> ().currentFon) {
			case 1:
				audioScr.PlaySnd (14, false);
				break;
			case 2:
				audioScr.PlaySnd (15, false);
				break;
			case 3:
				audioScr.PlaySnd (16, false);
				break;
			case 4:
				audioScr.PlaySnd (17, false);
				break;
			case 5:
				audioScr.PlaySnd (18, false);
				break;
			}
			break;
		case "game_collision_right":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			audioScr.PlaySnd (22, false);
			break;
		case "game_collision_left":
			// The left collision reuses the right animation, mirrored.
			trackEntry = sAnim.AnimationState.SetAnimation(0, "game_collision_right", false);//ипользуем правую анимацию и переворачиваем
			sAnim.skeleton.flipX = true;
			audioScr.PlaySnd (22, false);
			break;
		case "game_collision":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			// Death animations clear the lean first.
			transform.eulerAngles = Vector3.zero;
			audioScr.PlaySnd (21, false);
			break;
		case "game_zilch":
			trackEntry = sAnim.AnimationState.SetAnimation(0, persTargetAnimState, false);
			transform.eulerAngles = Vector3.zero;
			audioScr.PlaySnd (20, false);
			break;
		}
		// Recording the state stops PersUpdate from calling this again until the target changes.
		persAnimState = persTargetAnimState;
	}
	/// <summary>
	/// Adds num to HP, keeps HP within 0 to 100 and sets the body scale from the result.
	/// Non-positive changes are ignored once dead, so repeated hits can't restart the death.
	/// </summary>
	public void PersChangeHP(float num,string deathAnim = ""){
		if(persDeath && num <= 0)
			return;
		persHP = persHP+num;
		if(persHP > 100){
			persHP = 100;
			SetPersScale (1);
		}
		else if(persHP <= 0){
			if (!cantDie) {
				// Scale is based on HP before this change (persHP - num): e.g. min 0.4 and 30 HP
				// before the fatal hit give 0.58, then maxPersCollisionAnimScale caps it.
				float persScaleTemp = minPersScaleSize + (1 - minPersScaleSize) * ((persHP - num) / 100);
				SetPersScale (Mathf.Min (maxPersCollisionAnimScale, persScaleTemp));
				persHP = 0;

				// Only the first death sets the animation; with no animation name given,
				// game_zilch is used.
				if (!persDeath) {
					persDeath = true;
					if (deathAnim == string.Empty) {
						deathAnim = "game_zilch";
					}
					persTargetAnimState = deathAnim;
				}
				particlePers.Stop ();
				// Also stops the drop particles and hides GameControll UI object 28.
				game.uiObjects [28].SetActive (false);
			} else {
				persHP = 100;
				SetPersScale (1);
			}
		}else{
			// Linear scale between minPersScaleSize at 0 HP and 1 at 100 HP.
			SetPersScale(minPersScaleSize+(1-minPersScaleSize)*(persHP/100));
		}
		// Any positive result clears death, which is how ResumePers revives the character.
		if(persHP >0 && persDeath){
			persDeath = false;
		}
		game.ChangePersHPText(persHP);
	}
	/// <summary>
	/// Stores the scale and applies it evenly on all three axes.
	/// </summary>
	void SetPersScale(float persScale){
		this.persScale = persScale;
		transform.localScale = new Vector3(this.persScale, this.persScale, this.persScale);
	}
	/// <summary>
	/// Per-character tuning edited in the inspector; StartPers copies the fields it uses into
	/// curPersParam when a run starts.
	/// </summary>
	[System.Serializable]
	public struct PersParams
	{
		[Tooltip("Этот параметр менять нельзя. он просто показывает к какому персу эти данные")]
		public string persName;
		[Tooltip("Какую часть объема от установленного persHPDamagePerCU будет терять персонаж")]
		[Range(0f,1f)]
		public float hpLoss;
		[Tooltip("Какую часть объема от установленных persHPDamagePerCU*persHPDamageWallAccel будет терять персонаж при трении")]
		[Range(0.01f,1f)]
		public float hpFricLoss;
		[Tooltip("На сколько процентов изменится скорость персонажа от установленных базовых значений")]
		[Range(-1, 1f)]
		public float hpSpeedChange;
		[Tooltip("На сколько процентов увеличится продолжительность ускорения/замедления")]
		[Range(0, 1f)]
		public float persAccelTimer;
		[Tooltip("на сколько процентов уменьшится потеря хп при столкновении с преградами (кроме снарядов)")]
		[Range(0, 1f)]
		public float trapHpDamage;
		[Tooltip("на сколько процентов уменьшится потеря хп при столкновении со снарядами")]
		[Range(0, 1f)]
		public float flyTrapHpDamage;
		[Tooltip("Сколько фатальных случаев столкновения с преградой может пережить персонаж")]
		public int trapCantKill;
	}
	[System.Serializable]
	public struct PersTypesProps{
		public PersParams[] persParams;
	}
}
