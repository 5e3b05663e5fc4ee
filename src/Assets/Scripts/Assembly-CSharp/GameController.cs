/*
 * Turns up to two fingers of touch input, plus a set of keyboard keys, into combat commands for
 * the player pawn. Each frame, Update feeds Unity's Input.touches through TouchBegan, TouchMoved
 * and TouchEnded into two TouchInput slots that collect screen points. ProcessGesture then sorts
 * each slot into a tap or a swipe, and the result is written into FightManager's pawnTagInfo as
 * the tagged enemy, the attack input and the touch id. Two-finger swipes in matching directions
 * choose power moves. In super move mode every hitable along the swipe path is reported through
 * GameEventManager instead. The player pawn references filled in by OnPawnSpawned must exist
 * before any tagging path runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour {
  /// <summary>
  /// None marks "no direction yet". It is the reset value for currentMultiSwipeDirection and for a
  /// slot's lastDirection and lastSubDirection.
  /// </summary>
  public enum Direction {
    Right = 0,
    Left = 1,
    Up = 2,
    Down = 3,
    None = 4
  }

  /// <summary>
  /// One trail object per tracked finger, indexed by fingerId in ProcessTouchForTrail, so the list
  /// must hold two entries.
  /// </summary>
  private List<GameObject> trailObjects;

  private PawnPlayer playerPawn;
  private PawnPlayerController playerPawnController;

  /// <summary>
  /// Two slots. A slot is matched to a finger through its index field, not its list position. Slot
  /// 0 also serves keyboard actions.
  /// </summary>
  private List<TouchInput> touches;

  /// <summary>
  /// When set, each floor point sampled during a super move swipe is drawn as a short yellow line
  /// for three seconds.
  /// </summary>
  public static bool debugSuperMoveSwipe = false;
  public bool debugTouchLog;

  /// <summary>
  /// Set and cleared by OnSuperMoveStateChange. While true, swipes sample their whole path, holds
  /// are ignored and key hits add targets for the super move instead of tagging.
  /// </summary>
  public bool superMoveMode { get; set; }
  /// <summary>
  /// Reused buffer, cleared before each sampled point is tested.
  /// </summary>
  public List<Hitable> superMoveHitableList;
  /// <summary>
  /// First committed direction of a two-finger gesture, waiting for the second one. It is set back
  /// to None when a new second finger lands and after a combination resolves.
  /// </summary>
  private Direction currentMultiSwipeDirection;
  
  /// <summary>
  /// Resets the static TouchInput.idCount, builds both slots with one trail instance each from
  /// Tweakables.swipeTrailPrefabPath, and subscribes three event handlers that OnDestroy removes
  /// again.
  /// </summary>
  private void Start()
  {
    trailObjects = new List<GameObject>();
    TouchInput.idCount = 0;
    touches = new List<TouchInput>();
    for (int num = 0; num < 2; num++) {
      TouchInput touchInput = new TouchInput();
      touchInput.index = num;
      touches.Add(new TouchInput());
      GameObject item = (GameObject)Instantiate(Resources.Load(Tweakables.swipeTrailPrefabPath));
      trailObjects.Add(item);
    }
    superMoveMode = false;
    superMoveHitableList = new List<Hitable>();
		GameEventManager.OnPawnSpawned += OnPawnSpawned;
    GameEventManager.OnGameRestart += OnGameRestart;
    GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
  }

  private void OnDestroy()
  {
    GameEventManager.OnPawnSpawned -= OnPawnSpawned;
    GameEventManager.OnGameRestart -= OnGameRestart;
    GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
  }

  /// <summary>
  /// Clears both slots so points and flags from the previous game do not carry into the new one.
  /// </summary>
  public void OnGameRestart()
  {
    foreach (TouchInput touch in touches)
    {
      touch.ResetVariables();
    }
  }

  /// <summary>
  /// Gives a value from 0 to 2. TouchBegan uses it to decide whether a new finger starts a single
  /// gesture, joins a pair, or is ignored.
  /// </summary>
  public int GetActiveTouchCount()
  {
    int count = 0;

    foreach (TouchInput touch in touches)
    {
      if (touch.active)
      {
        count += 1;
      }
    }

    return count;
  }

  /// <summary>
  /// Entering WaitingInput turns the mode on and clears the slots, so a touch begun earlier does
  /// not run on into the super move. Any other state turns the mode off and clears the slots only
  /// if the mode was on, so repeated non-waiting states leave touches alone.
  /// </summary>
  private void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
  {
    if (newSuperMoveState == FightManager.SuperMoveState.WaitingInput)
    {
      Debug.Log("Super Move waiting input");
      superMoveMode = true;
      ResetAllTouches();
    }
    else
    {
      if (superMoveMode)
      {
        Debug.Log("Super Move waiting input stop");
        superMoveMode = false;
        ResetAllTouches();
      }

      
    }
  }

  private void ResetAllTouches()
  {
    foreach (TouchInput touchInput in touches)
    {
      touchInput.ResetVariables();
    }
  }

  private void Update()
  {
    // Input is read only in the GameRunning or TempBeforeTuto menu states and while the tutorial
    // has not frozen the screen. Keys are read after touches, so a key press in the same frame
    // resets slot 0 after touches have used it.
    if (GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning || GUIManager.GetInstance().menuState == GUIManager.MenuState.TempBeforeTuto)
    {
      if (!TutosManager.instance.tutoHasFrozenScreen)
      {
        UpdateTouches();
        UpdateTestWithKeys();
      }
    }
  }

  /// <summary>
  /// Runs in four steps whose order matters. First it ages active slots and starts the first finger
  /// once its delay has passed. Next it checks holds. Then it hands each Unity touch to the phase
  /// handlers. Last it ends slots that no Unity touch matched this frame.
  /// </summary>
  private void UpdateTouches()
  {
    foreach (TouchInput touchInput in touches)
    {
      if (touchInput.active)
      {
        // Accumulates seconds while the slot is active. The tap, hold and delay thresholds are all
        // compared against this value.
        touchInput.timer += Time.deltaTime;
        // Only the slot bound to finger 0 waits SingleTouchDelay. If a second finger lands inside
        // that window, TouchBegan can still pair the two, because the first slot has not started
        // processing.
        if (touchInput.index == 0 && !touchInput.startedProcessing && touchInput.timer > Tweakables.SingleTouchDelay)
        {
          touchInput.startedProcessing = true;
          // A swipe needs at least two points to compare. A slot with fewer waits for TouchMoved
          // to add them.
          if (touchInput.pointArray.Count >= 2) {
            ProcessGesture(false, touchInput);
          }
        }
      }
    }

    foreach (TouchInput touchInput in touches)
    {
      touchInput.processedThisFrame = false;
      // A hold that tags an enemy deactivates the slot, so further movement cannot tag again. The
      // slot keeps its finger binding until the finger ends.
      if (ProcessHoldTouch(touchInput)) {
          touchInput.active = false;
      }
    }

    for (int num = 0; num < Input.touches.Length; num++)
    {
      Touch touch = Input.touches[num];
      
      // Only fingerIds 0 and 1 are tracked. Higher ids would fall outside the two-entry touches
      // and trailObjects lists that are indexed by fingerId.
      if (touch.fingerId > 1) {
        continue;
      }

      if (touch.phase == TouchPhase.Began)
      {
        TouchBegan(touch);
      }

      if (touch.phase == TouchPhase.Moved) {
        // Moved, Ended and Canceled can arrive for a finger that no slot is bound to. In that case
        // a Began is made up first, so the slot exists.
        CheckMissingBeganPhase(touch);
        TouchMoved(touch);
      }
      if (touch.phase == TouchPhase.Ended) {
        CheckMissingBeganPhase(touch);
        TouchEnded(touch);
      }

      // Canceled is handled exactly like Ended, so the gesture is still evaluated with its last
      // position.
      if (touch.phase == TouchPhase.Canceled) {
        CheckMissingBeganPhase(touch);
        TouchEnded(touch);
      }

      // Every phase marks the matching slot as seen, including Stationary, which is not otherwise
      // handled. A finger resting still is therefore not treated as lifted.
      foreach (TouchInput touchInput in touches)
      {
        if (touchInput.index == touch.fingerId)
        {
          touchInput.processedThisFrame = true;
          break;
        }
      }
    }

    // Must run after the loop above, because it relies on the processedThisFrame flags that the
    // loop sets.
    CheckMissingEndPhase();
  }

  /// <summary>
  /// Any slot that no Unity touch matched this frame is treated as lifted without an Ended event.
  /// Keyboard slots are skipped because no finger backs them. Active slots are evaluated as ended
  /// gestures, and inactive slots still bound to a finger are just reset.
  /// </summary>
  private void CheckMissingEndPhase()
  {
    foreach (TouchInput touchInput in touches)
    {
      if (touchInput.usedForKeys)
      {
        continue;
      }

      if (touchInput.processedThisFrame)
      {
        continue;
      }

      if (touchInput.active) {

        if (debugTouchLog) {
          Debug.Log("--- Process Missing End Phase index:" + touchInput.index);
        }
          // Touch-activated slots received a point in TouchBegan, so a last element exists.
          // Repeating it mirrors TouchEnded, which appends the final position before evaluating.
          touchInput.pointArray.Add(touchInput.pointArray[touchInput.pointArray.Count - 1]);
          ProcessGesture(true, touchInput);
          touchInput.touchPhase = TouchPhase.Ended;
          touchInput.ResetVariables();
      } else {
        
        if (touchInput.index >= 0) {
           
          if (debugTouchLog) {
            Debug.Log("--- Process (ignore) Missing End Phase index:" + touchInput.index);
          }
          
          touchInput.touchPhase = TouchPhase.Ended;
          touchInput.ResetVariables();
        }
      }
    }
  }

  /// <summary>
  /// Searches the slots by index for this fingerId. If no slot holds it, TouchBegan assigns one.
  /// </summary>
  private void CheckMissingBeganPhase(Touch t)
  {
    bool found = false;

    foreach (TouchInput touchInput in touches)
    {
      if (touchInput.index == t.fingerId)
      {
        found = true;
        break;
      }
    }

    if (!found) {
      if (debugTouchLog) {
        Debug.Log("Missed began phase index: " + t.fingerId);
      }
      TouchBegan(t);
    }
  }

  /// <summary>
  /// Has three cases. With no active slot, finger 0 starts a single gesture in slot 0. With one
  /// active slot, a second finger (finger 1, or finger 0 during a super move) forms a pair, but
  /// only if the first slot has not started processing or super move mode is on. Otherwise the new
  /// finger is bound but left inactive. Example: finger 0 lands, then finger 1 lands before
  /// SingleTouchDelay passes, so the count is 1, the first slot is not started, and both slots are
  /// flagged multitouch.
  /// </summary>
  public void TouchBegan(Touch newTouchBegan)
  {
    
    if (debugTouchLog) {
     Debug.Log("+++ TouchBegan for index: " + newTouchBegan.fingerId);
    }
    
    
    // Every new touch during a super move raises this event before any slot is assigned.
    if (superMoveMode)
    {
      GameEventManager.EnemyTouchedDuringSuperInput();
    }

    ProcessTouchForTrail(newTouchBegan);

    int activeTouchCount = GetActiveTouchCount();
    if (activeTouchCount == 0 && newTouchBegan.fingerId == 0)
    {
      TouchInput touchInput = touches[0];
      touchInput.ResetVariables();
      touchInput.index = newTouchBegan.fingerId;
      touchInput.active = true;
      
      touchInput.pointArray.Add(newTouchBegan.position);
      
      touchInput.touchPhase = TouchPhase.Began;
    }
    else if (activeTouchCount == 1 && (newTouchBegan.fingerId == 1 || (newTouchBegan.fingerId == 0 && superMoveMode)))
    {
      
      int firstTouchIndex = 0;
      int secondTouchIndex = 1;
      // Swaps roles so that finger 0 lands in slot 0 and slot 1 is treated as the first touch of
      // the pair.
      if (newTouchBegan.fingerId == 0 && superMoveMode)
      {
        firstTouchIndex = 1;
        secondTouchIndex = 0;
      }

      TouchInput firstTuchInput = touches[firstTouchIndex];
      if (!firstTuchInput.startedProcessing || superMoveMode)
      {
        TouchInput touchInput = touches[secondTouchIndex];
        touchInput.ResetVariables();
        touchInput.index = newTouchBegan.fingerId;
        touchInput.active = true;
        touchInput.multitouch = true;
        touchInput.touchPhase = TouchPhase.Began;
        touchInput.pointArray.Add(newTouchBegan.position);
        firstTuchInput.multitouch = true;
        // Clears any pending first direction, so the pair's first committed direction starts a
        // fresh combination.
        currentMultiSwipeDirection = Direction.None;

        // Flags both slots as started, so neither waits for the single-touch delay. A slot that
        // has already moved is evaluated at once.
        foreach (TouchInput inputInLoop in touches)
        {
          inputInLoop.startedProcessing = true;
          if (inputInLoop.pointArray.Count >= 2) {
            ProcessGesture(false, inputInLoop);
          }
        }
      }
      else
      {
        // The first touch is already being read as a single gesture, so the second finger is only
        // bound. Because it stays inactive, its moves add no points.
        TouchInput touchInput = touches[1];
        touchInput.ResetVariables();
        touchInput.index = newTouchBegan.fingerId;
        touchInput.touchPhase = TouchPhase.Began;
      }
    }
    else
    {
      // fingerId is 0 or 1 here, because UpdateTouches skips higher ids.
      TouchInput ignoredTouch = touches[newTouchBegan.fingerId];
      ignoredTouch.ResetVariables();
      ignoredTouch.index = newTouchBegan.fingerId;
      ignoredTouch.touchPhase = TouchPhase.Began;
    }
  }

  /// <summary>
  /// Adds the position only to the active slot bound to this finger. Evaluation waits for
  /// startedProcessing, so points gathered during the delay are read together later, from
  /// lastProcessedPointIndex on. The phase is updated even for inactive slots.
  /// </summary>
  public void TouchMoved(Touch newTouchMoved)
  {
    if (debugTouchLog) {
      Debug.Log("| TouchMoved for index: " + newTouchMoved.fingerId);
    }

    ProcessTouchForTrail(newTouchMoved);

    foreach (TouchInput input in touches)
    {
      if (input.active && input.index == newTouchMoved.fingerId) {
        input.pointArray.Add(newTouchMoved.position);
        if (input.startedProcessing) {
          ProcessGesture(false, input);
        }
      }

      if (input.index == newTouchMoved.fingerId) {
        input.touchPhase = TouchPhase.Moved;
      }

      continue;
    }
  }

  /// <summary>
  /// The final position is added and evaluated only for active slots. The slot is reset either way,
  /// which releases its finger binding.
  /// </summary>
  public void TouchEnded(Touch newTouchEnded)
  {
    if (debugTouchLog) {
      Debug.Log("--- TouchEnded for index: " + newTouchEnded.fingerId);
    }

    foreach (TouchInput input in touches)
    {
      if (input.index == newTouchEnded.fingerId) {
        if (input.active) {
          input.pointArray.Add(newTouchEnded.position);
          ProcessGesture(true, input);
        }
        input.touchPhase = TouchPhase.Ended;
        input.ResetVariables();
        
        continue;
      }

      continue;
    }
  }

  // Called when a pawn is spawned
  // Find player pawn components
  public void OnPawnSpawned(Pawn pawn) {
    // Only the player's own gaming pawn is kept. A later matching spawn replaces the stored
    // references.
    if (!pawn.isEnemy && pawn.isGamingPawn) {
      playerPawn = pawn.GetComponent<PawnPlayer>();
      playerPawnController = pawn.GetComponent<PawnPlayerController>();
    }
  }

  /// <summary>
  /// True only when the instigator is on the ground and has a juggled enemy, and the target is in
  /// the air and juggled. Both pawns are dereferenced, so neither may be null.
  /// </summary>
  private bool CanTagAirAttack(Pawn instigator, Pawn target)
  {
    bool result = false;
    if (instigator.juggledEnemy != null && !instigator.IsInAir() && target.IsInAir() && target.isJuggled) {
      result = true;
    }

    return result;
  }

  // Check that point midway on the swipe are valid
  // This is done to prevent trigger a swipe that start's at a position that cant be hitten
  // Example player jumps then fells : his pawn get in the middle of a swipe
  private Hitable GetHitableForFullSwipe(TouchInput arTouch)
  {
    Hitable result = null;

    int touchCount = arTouch.pointArray.Count;
    if (touchCount > 1) {
      // Tests the middle sample of the gesture. For example, 5 points give index 2, and 4 points
      // also give index 2.
      int testIndex = touchCount / 2;
      Vector3 touchPoint = arTouch.pointArray[testIndex];
      result = GetHitableAtPoint(touchPoint, false);
    }

    return result;
  }


  /// <summary>
  /// Reports the sample point, collects every super move target whose zone contains it, and
  /// announces each one. A hitable under several sampled points is announced once per point.
  /// </summary>
  private void TestPointForSwipe(TouchInput arTouch, Vector3 testPoint)
  {
    GameEventManager.SuperMoveTouchPoint(arTouch.index, testPoint);
    
    superMoveHitableList.Clear();
    GetHitableListAtPointForSuperMove(testPoint, superMoveHitableList);
    foreach (Hitable hitable in superMoveHitableList)
    {
      GameEventManager.AddForSuperMove(hitable);
      GameEventManager.SuperMoveTagged(hitable, arTouch);
    }
  }

  /// <summary>
  /// Works in two modes and returns true when an enemy was tagged. In super move mode it samples
  /// the last segment at fixed spacing. Otherwise it walks the points not yet processed, first
  /// trying a hit test and then tracking the direction.
  /// </summary>
  private bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
  {
    bool result = false;

    if (superMoveMode)
    {
      int touchCount = arTouch.pointArray.Count;
      Vector3 lastPoint = arTouch.pointArray[touchCount - 1];

      if (touchCount > 1)
      {
        Vector3 beforeLastPoint = arTouch.pointArray[touchCount - 2];
        Vector3 subBeforeLastPoint = lastPoint - beforeLastPoint;

        float superMoveMaxDistanceThreshold = subBeforeLastPoint.magnitude;
        // The spacing is set in meters and converted to pixels, so it matches the screen-space
        // points.
        float superMoveMaxDistanceTouchCheckThresholdPixel = CoordinateManager.GetInstance().ConvertMeterToPixel(Tweakables.superMoveMaxDistanceTouchCheckThreshold);
        
        // Counts evenly spaced samples along the last segment. Example: a segment of 250 px with
        // 100 px spacing gives 2 samples, at 100 and 200 px from the previous point, and the last
        // point is tested after that. A segment shorter than the spacing tests only the last
        // point.
        int pointCount = (int) (superMoveMaxDistanceThreshold / superMoveMaxDistanceTouchCheckThresholdPixel);
        if (pointCount > 0)
        {

          subBeforeLastPoint.Normalize();

          for (int pointIndex = 1; pointIndex <= pointCount ; pointIndex++)
          {
            Vector3 pointToTest = beforeLastPoint + (subBeforeLastPoint * (superMoveMaxDistanceTouchCheckThresholdPixel * pointIndex));
            TestPointForSwipe(arTouch, pointToTest);
          }
        }
      }

      TestPointForSwipe(arTouch, lastPoint);
    }
    else
    {
      // The first point of the gesture is the anchor. Swipe travel for the hit-distance check is
      // measured from it.
      Vector3 anchor = arTouch.pointArray[0];
      for (int i = arTouch.lastProcessedPointIndex + 1; i < arTouch.pointArray.Count; i++) {
        Vector3 point = arTouch.pointArray[i];

        Hitable hitableCenter = null;

        // Check if enough pixels have been travelled before testing enemy touch
        if (!arTouch.multitouch) {
          float distanceSweep = (anchor - point).magnitude;
          // An ending touch is hit-tested even if it travelled less than the minimum. A two-finger
          // slot is never hit-tested, so it can only produce directions.
          if (touchEnded || distanceSweep > CoordinateManager.GetInstance().ConvertMeterToPixel(Tweakables.swipeMinDistanceBeforeHitDetection)) {
            hitableCenter = GetHitableAtPoint(point, false);

            // When the touch ends with nothing at the last point, the point halfway to the start
            // is tried, then the start itself.
            if (hitableCenter == null && touchEnded) {
              Vector3 middlePoint = (anchor + point) / 2;
              hitableCenter = GetHitableAtPoint(middlePoint, false);
              if (hitableCenter == null) {
                hitableCenter = GetHitableAtPoint(anchor, false);
              }
            }
          }
        }

        if (hitableCenter)
        {
          FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitableCenter;
          FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
          FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
          GameEventManager.HitableSwiped(hitableCenter);

          Pawn enemyPawn = hitableCenter.gameObject.GetComponent<Pawn>();

          // playerPawn comes from OnPawnSpawned. An air attack replaces Normal when the tagged
          // enemy is juggled in the air.
          if (CanTagAirAttack(playerPawn, enemyPawn))
          {
            FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Air;
          }

          result = true;
          // Leaves the loop at the first tag. The line after the loop still marks all points as
          // processed, so the remaining points are never read.
          break;
        }

        // lastDirection is the last committed direction, lastSubDirection is a candidate, and
        // lastAnchorPoint is where travel is measured from. A candidate differing from the
        // committed direction is committed once a later point agrees with it and lies more than
        // swipeDistance from the anchor. A disagreeing point, or one matching the committed
        // direction, moves the anchor there and drops the candidate.
        if (arTouch.lastDirection == Direction.None && arTouch.lastSubDirection == Direction.None) {
          arTouch.lastAnchorPoint = anchor;
        }

        // Example: a finger moving steadily right sets the candidate to Right. Once a following
        // point is far enough from the anchor, Right is added to gestureSequence and passed to
        // TriggerEmptySwipe.
        Direction directionTest = GetDirectionForVector(point - arTouch.lastAnchorPoint);
        if (arTouch.lastDirection != directionTest) {
          if (arTouch.lastSubDirection == Direction.None) {
            arTouch.lastSubDirection = directionTest;
          } else {
            if (arTouch.lastSubDirection == directionTest) {
              float distanceBeforeAdd = (arTouch.lastAnchorPoint - point).magnitude;
              if (distanceBeforeAdd > CoordinateManager.GetInstance().ConvertMeterToPixel(Tweakables.swipeDistance)) {
                arTouch.gestureSequence.Add(directionTest);
                arTouch.lastDirection = directionTest;
                arTouch.lastSubDirection = Direction.None;
                TriggerEmptySwipe(directionTest, arTouch);
              }
            } else {
              arTouch.lastAnchorPoint = point;
              arTouch.lastSubDirection = Direction.None;
            }
          }
        } else {
          arTouch.lastAnchorPoint = point;
          arTouch.lastSubDirection = Direction.None;
        }
      }

      arTouch.lastProcessedPointIndex = arTouch.pointArray.Count - 1;
    }

    return result;
  }

  /// <summary>
  /// Acts only on two-finger slots. The first committed direction is stored, and the second one
  /// chooses a power move. Without thumb controls, Left+Left gives B1, Right+Right gives B2, Up+Up
  /// gives A2 and Down+Down gives A1. In every case the move is applied only if it is available,
  /// while the combination still counts as resolved. If a power move is already tagged, the whole
  /// selection is skipped.
  /// </summary>
  private void TriggerEmptySwipe(Direction direction, TouchInput arTouch)
  {
    if (arTouch.multitouch) {
      bool failedTest = false;
      if (!Pawn.IsAttackInputPowerMove(FightManager.GetInstance().pawnTagInfo.taggedAttackInput)) {
        bool testDone = false;
        if (currentMultiSwipeDirection == Direction.None) {
          currentMultiSwipeDirection = direction;
          failedTest = true;
        } else {
          if (Tweakables.useThumbControls) {
            // With thumb controls, opposite horizontal directions resolve by screen half. On the
            // right half, Right gives B1 and Left gives B2. On the left half, Right gives B2 and
            // Left gives B1. Up and Down pairs still go through the checks below.
            if (currentMultiSwipeDirection == Direction.Left && direction == Direction.Right || currentMultiSwipeDirection == Direction.Right && direction == Direction.Left) {
              // This is the last point of the current slot, not a midpoint of the two fingers.
              Vector3 pressMidPoint = arTouch.pointArray[arTouch.pointArray.Count - 1];
              //  determine whether trigger on right or left based on screen midpoint, because using thumbs
              if (pressMidPoint.x > Screen.width / 2f) {
                // thumb on right side of screen
                if (direction == Direction.Right) {
                  // right side pressed first
                  if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1]) {
                    FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
                  }
                } else {
                  if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2]) {
                    FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
                  }
                }
              } else {
                // thumb on left side of screen
                if (direction == Direction.Right) {
                  // right side pressed first
                  if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2]) {
                    FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
                  }
                } else {
                  if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1]) {
                    FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
                  }
                }
              }
              testDone = true;
            }
          }

          if (!testDone) {
            if (!Tweakables.useThumbControls && currentMultiSwipeDirection == Direction.Left && direction == Direction.Left) {
              testDone = true;
              if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1]) {
                FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
              }
            } else {
              if (!Tweakables.useThumbControls && currentMultiSwipeDirection == Direction.Right && direction == Direction.Right) {
                testDone = true;
                if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2]) {
                  FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
                }
              } else {
                if (currentMultiSwipeDirection == Direction.Up && direction == Direction.Up) {
                  testDone = true;
                  if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveA2]) {
                    FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveA2;
                  }
                } else {
                  if (currentMultiSwipeDirection == Direction.Down && direction == Direction.Down) {
                    testDone = true;
                    if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveA1]) {
                      FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveA1;
                    }
                  }
                }
              }
            }
          }

        }
        // A resolved combination clears the stored direction and ties the tag to this slot's id.
        if (testDone) {
          FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
          currentMultiSwipeDirection = Direction.None;
          failedTest = true;
        }
      }

      // A power move tagged without an enemy targets the enemy closest to the player. If there is
      // none, the attack input is cleared to None.
      if (Pawn.IsAttackInputPowerMove(FightManager.GetInstance().pawnTagInfo.taggedAttackInput) && FightManager.GetInstance().pawnTagInfo.taggedEnemy == null) {
        Pawn closestEnemyPawn = PawnManager.GetInstance().GetClosestEnemyPawn(playerPawn.transform.position);
        if (closestEnemyPawn == null) {
          FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
        } else {
          FightManager.GetInstance().pawnTagInfo.taggedEnemy = closestEnemyPawn.gameObject.GetComponent<Hitable>();
        }
      }
        
      // failedTest is true both when only the first direction was stored and when a combination
      // resolved. It is false when a second direction matched nothing or a power move was already
      // tagged, and only then are both slots deactivated.
      if (!failedTest) {
        foreach (TouchInput art in touches) {
          art.active = false;
        }
      }
    }
  }

  /// <summary>
  /// Outside super move mode, an active finger slot with no committed attack counts as a hold-tap
  /// once its timer passes TAP_TIME_THRESHOLD and it has stayed within TAP_DISTANCE_THRESHOLD of
  /// its start. It turns an enemy already tagged by a tap into a Normal attack, or else picks the
  /// hitable nearest the last point within tap range. Returning true makes UpdateTouches deactivate
  /// the slot.
  /// </summary>
  private bool ProcessHoldTouch(TouchInput arTouch)
  {
    bool result = false;
    if (!superMoveMode && arTouch.active && !arTouch.usedForKeys) {
      if (FightManager.GetInstance().pawnTagInfo.taggedEnemy == null || (FightManager.GetInstance().pawnTagInfo.taggedEnemy != null && FightManager.GetInstance().pawnTagInfo.taggedAttackInput == Pawn.AttackInput.None)) {
        if (arTouch.timer > Tweakables.TAP_TIME_THRESHOLD) {

          bool isTap = false;
          if (arTouch.pointArray.Count == 1) {
            isTap = true;
          } else {
            Vector3 firstPoint = arTouch.pointArray[0];
            Vector3 lastPoint = arTouch.pointArray[arTouch.pointArray.Count - 1];
            float distanceBetweenPoints = (firstPoint - lastPoint).magnitude;
            if (distanceBetweenPoints < CoordinateManager.GetInstance().ConvertMeterToPixel(Tweakables.TAP_DISTANCE_THRESHOLD)) {
              isTap = true;
            }
          }

          if (isTap) {
            Hitable enemyPawn = null;
            if (FightManager.GetInstance().pawnTagInfo.taggedEnemy) {
              enemyPawn = FightManager.GetInstance().pawnTagInfo.taggedEnemy;
            } else {
              Vector3 lastPoint = arTouch.pointArray[arTouch.pointArray.Count - 1];
              enemyPawn = GetHitableClosestToPoint(lastPoint, true, false);
            }
            if (enemyPawn) {
              FightManager.GetInstance().pawnTagInfo.taggedEnemy = enemyPawn;
              FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
              FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
              result = true;
            }
          }
        }
      }
    }

    return result;
  }

  /// <summary>
  /// The tap position is the last recorded point of the slot.
  /// </summary>
  private void ProcessTapForTouch(TouchInput arTouch)
  {
    Vector3 tapLocation = arTouch.pointArray[arTouch.pointArray.Count - 1];
    TriggerSingleTap(tapLocation);
  }

  /// <summary>
  /// Returns true whenever a counterable attacker is pending, even when no tag is written. That
  /// happens if the player is already in CounterGuard, is fighting a projectile, or already targets
  /// that attacker without enableCounterAnytime.
  /// </summary>
  private bool ProcessCounter()
  {
    bool result = false;
    Hitable hitable = FightManager.GetInstance().willAttackPlayerHitable;
    if ((hitable) && (hitable.counterable))
    {
      if (playerPawn.pawnState != Pawn.PawnState.CounterGuard)
      {
        if ((!playerPawnController.playerPawn.currentEnemy) || (playerPawnController.playerPawn.currentEnemy.type != Hitable.Type.Projectile))
        {
          if ((Tweakables.enableCounterAnytime) || (playerPawnController.playerPawn.currentEnemy != hitable))
          {
            FightManager.GetInstance().pawnTagInfo.taggedEnemy = FightManager.GetInstance().willAttackPlayerHitable;
            FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Counter;          
          }
        }
      }

      result = true;
    }

    return result;
  }

  /// <summary>
  /// Does nothing once the player's hp reaches 0. A pending counter takes precedence, so the tap
  /// cannot pick another target. Otherwise only taggedEnemy is set, and the attack input is left
  /// for ProcessHoldTouch to fill.
  /// </summary>
  public void TriggerSingleTap(Vector3 tapLocation)
  {
    if (playerPawnController.playerPawn.hp > 0) {

      if (ProcessCounter()) {
        return;
      }

      Hitable hitableTapped = GetHitableAtPoint(tapLocation, true);
      if (hitableTapped) {
        FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitableTapped;
      }
    }
  }

  /// <summary>
  /// A gesture counts as a tap only if it is younger than TAP_TIME_THRESHOLD, has 2 to 9 points,
  /// and ends within TAP_DISTANCE_THRESHOLD of its start. Ten or more points are always read as a
  /// swipe. A tap that has not yet ended does nothing, and an unfinished swipe that tags an enemy
  /// deactivates the slot.
  /// </summary>
  private void ProcessGesture(bool touchEnded, TouchInput arTouch)
  {
    bool isTap = false;
    if (arTouch.timer < Tweakables.TAP_TIME_THRESHOLD) {
      if (arTouch.pointArray.Count > 1 && arTouch.pointArray.Count < 10) {
        Vector3 firstPoint = arTouch.pointArray[0];
        Vector3 lastPoint = arTouch.pointArray[arTouch.pointArray.Count - 1];
        float distanceBetweenPoints = (firstPoint - lastPoint).magnitude;
        if (distanceBetweenPoints < CoordinateManager.GetInstance().ConvertMeterToPixel(Tweakables.TAP_DISTANCE_THRESHOLD)) {
          isTap = true;
        } else {
          isTap = false;
        }
      }
    }

    if (touchEnded) {
      if (isTap) {
        ProcessTapForTouch(arTouch);
      } else {
        ProcessSwipe(touchEnded, arTouch);
      }
    } else {
      if (!isTap) {
        if (ProcessSwipe(touchEnded, arTouch)) {
          arTouch.active = false;
        }
      }
    }
  }

  #region Hitable helpers

  /// <summary>
  /// Compares squared floor distances against a squared threshold. A pending counterable attacker
  /// within the threshold wins outright. Otherwise every enemy is scanned, and with checkThreshold
  /// false the limit becomes a squared distance of 999999, about 1000 units.
  /// </summary>
  public Pawn GetEnemyClosestToPoint(Vector3 point, bool forTap, bool checkThreshold)
  {
    float threshold;
    if (forTap) {
      threshold = Tweakables.TOUCH_DISTANCE_THRESHOLP_TAP;
    } else {
      threshold = Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE;
    }

    // The screen point is projected onto the floor. If the ray misses, the point is Vector3.zero
    // and distances are measured from the origin.
    point = ConvertToFloor(point);

    // If there's a entry for counter treat this first
    Pawn entryPawn = FightManager.GetInstance().willAttackPlayerHitable ? FightManager.GetInstance().willAttackPlayerHitable.GetComponent<Pawn>() : null;
    List<Pawn> enemyList = PawnManager.GetInstance().enemyPawns;
    Pawn pawnClosest = null;
    float distanceClosestSqrd = threshold;
    distanceClosestSqrd *= distanceClosestSqrd;

    float testDistanceSqrd;

    if (entryPawn)
    {
      testDistanceSqrd = (GetPawnMiddleFloorProjection(entryPawn) - point).sqrMagnitude;
      if (testDistanceSqrd < distanceClosestSqrd)
      {
        pawnClosest = entryPawn;
      }
    }

    if (!pawnClosest) {
      if (!checkThreshold) {
        distanceClosestSqrd = 999999;
      }
      foreach (Pawn enemyPawn in enemyList) {
        testDistanceSqrd = (GetPawnMiddleFloorProjection(enemyPawn) - point).sqrMagnitude;
        if (testDistanceSqrd < distanceClosestSqrd) {
          pawnClosest = enemyPawn;
          distanceClosestSqrd = testDistanceSqrd;
        }
      }
    }

    return pawnClosest;
  }

  public Pawn GetEnemyAtPoint(Vector3 point, bool forTap)
  {
    return GetEnemyClosestToPoint(point, forTap, true);
  }

  public Hitable GetHitableAtPoint(Vector3 point, bool forTap)
  {
    return GetHitableClosestToPoint(point, forTap, true);
  }
  
  /// <summary>
  /// Casts from the main camera through the screen point against only the layers set in the mask.
  /// It returns the world hit point, or Vector3.zero when nothing is hit.
  /// </summary>
  public static Vector3 ConvertToFloor (Vector3 screenPoint)
  {
    Ray ray = Camera.main.ScreenPointToRay (screenPoint);
    Vector3 result;
    RaycastHit hit;
    int mask = 512;
    if (Physics.Raycast (ray, out hit, Mathf.Infinity, mask)) {
      result = hit.point;
    } else {
      result = Vector3.zero;
    }

    return result;
  }

  public Vector3 GetPawnMiddleFloorProjection(Pawn pawn)
  {
    return Hitable.GetFloorProjection(pawn.transform.position, Tweakables.pawnHalfHeight);
  }

  /// <summary>
  /// Picks vertical when the vector lies within 45 degrees of straight up or down, since cos 45 is
  /// about 0.707. Example: (0.6, 0.8) gives a dot of 0.8, which is Up, while (0.8, 0.6) gives 0.6,
  /// which is Right. Exactly 45 degrees counts as horizontal. A zero vector comes out as Left.
  /// </summary>
  private Direction GetDirectionForVector(Vector3 vector)
  {
    Direction result = Direction.None;
    vector.Normalize();
    Vector3 testVector = vector;
    float dot = 0;
    float dotThreshold = Mathf.Cos(45.0f * Mathf.Deg2Rad);
    if (testVector.y > 0) {
      Vector3 comp = new Vector3(0, 1, 0);
      dot = Vector3.Dot(testVector, comp);
      if (dot > dotThreshold) {
        result = Direction.Up;
      } else {
        if (testVector.x > 0) {
          result = Direction.Right;
        } else {
          result = Direction.Left;
        }
      }
    } else {
      if (testVector.y < 0) {
        Vector3 comp = new Vector3 (0, -1, 0);
        dot = Vector3.Dot (testVector, comp);
        if (dot > dotThreshold) {
          result = Direction.Down;
        } else if (testVector.x > 0) {
          result = Direction.Right;
        } else {
          result = Direction.Left;
        }
      } else {
        if (testVector.x > 0) {
          result = Direction.Right;
        } else {
          result = Direction.Left;
        }
      }
    }

    return result;
  }

  #endregion

  /// <summary>
  /// Picks a random hitable on the chosen side of the player. In super move mode it is only added
  /// to the super move. Otherwise it is tagged as a Normal attack and bound to the keyboard slot.
  /// </summary>
  private void KeyDownHitNormal(bool leftSide)
  {
    Hitable hitable;
    if (leftSide) {
      hitable = HitableManager.GetInstance().GetRandomHitableLeft(playerPawn.transform.position);
    } else {
      hitable = HitableManager.GetInstance().GetRandomHitableRight(playerPawn.transform.position);
    }

    if (hitable) {

      if (superMoveMode)
      {
        GameEventManager.EnemyTouchedDuringSuperInput();
        GameEventManager.AddForSuperMove(hitable);
      }
      else
      {
        FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitable;
        FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
        GameEventManager.HitableSwiped(hitable);

        // KeyActionStart marks slot 0 usedForKeys, so the missing-end check and hold checks skip
        // it. touchId ties the tag to that slot.
        TouchInput touchInput = KeyActionStart();
        FightManager.GetInstance().pawnTagInfo.touchId = touchInput.id;
      }
    }
  }

  /// <summary>
  /// Does nothing unless the requested power move is available. Unlike KeyDownHitNormal, it raises
  /// no HitableSwiped event.
  /// </summary>
  private void KeyDownHitSpecial(bool leftSide, Pawn.AttackInput attackInput)
  {
    if (playerPawn.powerMoveAvailable[attackInput]) {
      Hitable hitable;
      if (leftSide) {
        hitable = HitableManager.GetInstance().GetRandomHitableLeft(playerPawn.transform.position);
      } else {
        hitable = HitableManager.GetInstance().GetRandomHitableRight(playerPawn.transform.position);
      }
      if (hitable) {

        if (superMoveMode)
        {
          GameEventManager.EnemyTouchedDuringSuperInput();
          GameEventManager.AddForSuperMove(hitable);
        }
        else
        {
          FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitable;
          FightManager.GetInstance().pawnTagInfo.taggedAttackInput = attackInput;
          TouchInput touchInput = KeyActionStart();
          FightManager.GetInstance().pawnTagInfo.touchId = touchInput.id;
        }
      }
    }
  }

  /// <summary>
  /// Each key press starts an action and its release ends it through slot 0. G tries a counter and
  /// J tags an air attack on the juggled enemy. Nothing runs until the player pawn has spawned.
  /// </summary>
  private void UpdateTestWithKeys()
  {
    if (playerPawn != null) {
      // down
      if (Input.GetKeyDown (KeyCode.F)) {
        KeyDownHitNormal (true);
      } else if (Input.GetKeyUp (KeyCode.F)) {
        KeyActionEnd ();
      }

      // up
      if (Input.GetKeyDown (KeyCode.H)) {
        KeyDownHitNormal (false);
      } else if (Input.GetKeyUp (KeyCode.H)) {
        KeyActionEnd ();
      }

      // up special skill 1
      if (Input.GetKeyDown (KeyCode.Y)) {
        KeyDownHitSpecial (false, Pawn.AttackInput.PowerMoveA1);
      } else if (Input.GetKeyUp (KeyCode.Y)) {
        KeyActionEnd ();
      }

      // down special skill 2
      if (Input.GetKeyDown (KeyCode.R)) {
        KeyDownHitSpecial (true, Pawn.AttackInput.PowerMoveA2);
      } else if (Input.GetKeyUp (KeyCode.R)) {
        KeyActionEnd ();
      }

      // up special skill 2  
      if (Input.GetKeyDown (KeyCode.N)) {
        KeyDownHitSpecial (false, Pawn.AttackInput.PowerMoveB1);
      } else if (Input.GetKeyUp (KeyCode.N)) {
        KeyActionEnd ();
      }

      // down special skill 2
      if (Input.GetKeyDown (KeyCode.V)) {
        KeyDownHitSpecial (true, Pawn.AttackInput.PowerMoveB2);
      } else if (Input.GetKeyUp (KeyCode.V)) {
        KeyActionEnd ();
      }

      // down counter
      if (Input.GetKeyDown (KeyCode.G)) {
        ProcessCounter();
      }

      // Press J to do a air attack on the juggled enemy, if eligible
      if (Input.GetKeyDown (KeyCode.J)) {
        if (playerPawn.juggledEnemy && CanTagAirAttack (playerPawn, playerPawn.juggledEnemy)) {
          FightManager.GetInstance().pawnTagInfo.taggedEnemy = playerPawn.juggledEnemy.GetComponent<Hitable>();
          FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Air;
        }
      }
    }
  }

  /// <summary>
  /// Ends whatever slot 0 held, then claims it for keys, replacing any finger 0 gesture in
  /// progress.
  /// </summary>
  private TouchInput KeyActionStart()
  {
    KeyActionEnd();
    TouchInput result = touches[0];
    result.ResetVariables();
    result.active = true;
    result.touchPhase = TouchPhase.Began;
    result.usedForKeys = true;
    return result;
  }

  /// <summary>
  /// Resets slot 0 only if it has not already ended, whatever filled it, so a release after the
  /// slot ended does nothing.
  /// </summary>
  private void KeyActionEnd()
  {
    TouchInput input = touches[0];
    if (input.touchPhase != TouchPhase.Ended) {
      input.touchPhase = TouchPhase.Ended;
      input.ResetVariables();
    }
  }

  /// <summary>
  /// Builds one log line per phase from the current touches. Concatenating onto a null string
  /// yields just the appended text, so each list starts clean.
  /// </summary>
  private void UpdateTestTouchPhases()
  {
    string beganString = null;
    string movedString = null;
    string endedString = null;
    string stationaryString = null;
    string cancelledString = null;

    foreach (Touch touch in Input.touches) {
      string concatString;
      if (touch.phase == TouchPhase.Began) {
        concatString = beganString;
        beganString = concatString + touch.fingerId + " " + touch.position + " ";
      }
      if (touch.phase == TouchPhase.Moved) {
        concatString = movedString;
        movedString = concatString + touch.fingerId + " " + touch.position + " ";
      }
      if (touch.phase == TouchPhase.Ended) {
        concatString = endedString;
        endedString = concatString + touch.fingerId + " " + touch.position + " ";
      }
      if (touch.phase == TouchPhase.Stationary) {
        concatString = stationaryString;
        stationaryString = concatString + touch.fingerId + " " + touch.position + " ";
      }
      if (touch.phase == TouchPhase.Canceled) {
        concatString = cancelledString;
        cancelledString = concatString + touch.fingerId + " " + touch.position + " ";
      }
    }

    if (beganString != null) {
      Debug.Log("began: " + beganString + " w: " + Screen.width + " h: " + Screen.height + " dpi: " + Screen.dpi);
    }
    if (movedString != null) {
      Debug.Log("moved: " + movedString);
    }
    if (endedString != null) {
      Debug.Log("ended: " + endedString);
    }
    if (stationaryString != null) {
      Debug.Log("stationary: " + stationaryString);
    }
    if (cancelledString != null) {
      Debug.Log("cancelled: " + cancelledString);
    }
  }

  /// <summary>
  /// Filters out null entries, hitables that cannot be direct targets, and, in super move mode,
  /// hitables that are not super move targets. For swipes, the first juggled pawn within swipe
  /// range in list order wins at once. Otherwise the nearest hitable within the squared threshold
  /// wins, and without checkThreshold the limit is 999999.
  /// </summary>
  public Hitable GetHitableClosestToPoint(Vector3 point, bool forTap, bool checkThreshold) {
    Hitable hitableClosest = null;

    float distanceClosestSqrd = 999999;
    if (checkThreshold) {
      float threshold;
      if (forTap) {
        threshold = Tweakables.TOUCH_DISTANCE_THRESHOLP_TAP;
      } else {
        threshold = Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE;
      }
      distanceClosestSqrd = threshold*threshold;
    }

    point = ConvertToFloor(point);
    float testDistanceSqrd;

    foreach (Hitable hitableTest in HitableManager.GetInstance().hitableList) {

      if (hitableTest == null) {
        continue;
      }

      // Check if hitable can be hit
      if (!hitableTest.CanBeDirectTarget(playerPawn, forTap)) {
        continue;
      }

      if (superMoveMode && !hitableTest.CanBeSuperMoveTarget())
      {
        continue;
      }

      testDistanceSqrd = ((hitableTest.GetMiddleFloorProjection()) - point).sqrMagnitude;

      if (!forTap) {
        Pawn enemyPawn = hitableTest.GetComponent<Pawn>();
        if (enemyPawn.isJuggled && testDistanceSqrd < Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE * Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE) {
          hitableClosest = hitableTest;
          Debug.Log("GetHitableClosestToPoint giving priority to juggled pawn " + enemyPawn);
          break;
        }
      }

      if (testDistanceSqrd < distanceClosestSqrd) {
        hitableClosest = hitableTest;
        distanceClosestSqrd = testDistanceSqrd;
      }
    }

    return hitableClosest;
  }

  /// <summary>
  /// Adds every hitable whose super touch zone holds the floor point and that passes both target
  /// checks. The caller clears the list first.
  /// </summary>
  private void GetHitableListAtPointForSuperMove(Vector3 point, List<Hitable> resultList)
  {
    point = ConvertToFloor(point);

    if (debugSuperMoveSwipe)
    {
      Debug.DrawLine(point, point+(Vector3.up*0.2f), Color.yellow, 3f);
    }

    foreach (Hitable hitableTest in HitableManager.GetInstance().hitableList)
    {
      if (hitableTest == null)
      {
        continue;
      }

      // Check if hitable can be hit
      if (!hitableTest.CanBeDirectTarget(playerPawn, false)) {
        continue;
      }

      if (!hitableTest.CanBeSuperMoveTarget())
      {
        continue;
      }

      if (!hitableTest.IsPointInSuperTouchZone(point))
      {
        continue;
      }

      resultList.Add(hitableTest);
    }
  }

  /// <summary>
  /// Moves the finger's trail to the world point one unit in front of the main camera under the
  /// touch. Fingers 2 and above have no trail.
  /// </summary>
  private void ProcessTouchForTrail(Touch newTouch)
  {
    if (newTouch.fingerId >= 2)
    {
      return;
    }

    Vector3 newTouchPos = Camera.main.ScreenToWorldPoint(new Vector3(newTouch.position.x, newTouch.position.y, 1.0f));
    trailObjects[newTouch.fingerId].transform.position = newTouchPos;
  }

}
