/*
 * Turns multi-touch input into the movement, turning, attack, block, dodge and target-lock answers
 * returned by the overridden MonoKeyboardController queries. Each Think call walks the current
 * touches. A new touch claims the first control whose hit rectangle contains it, and its finger id
 * is stored in that control's field. Later phases are matched back to the control by that id. The
 * query methods only read those fields, plus one-shot latches that a query clears after reporting.
 * Init must run before any hit test, since it looks up the rectangles. The look target comes from
 * tapping an enemy or from auto-aim.
 */
using UnityEngine;

public class MonoTouchController : MonoKeyboardController
{
    private float moveButtonSize = 100f;
    private float actionButtonSize = 64f;

    /// <summary>
    /// Finger id that currently owns each control; -1 means unclaimed, and the release paths and
    /// Death put it back to -1.
    /// </summary>
    private int moveTouchFingerId = -1;
    private int attackTouchFingerId = -1;
    private int blockTouchFingerId = -1;
    private int menuTouchFingerId = -1;

    private Vector2 touchLookLastPosition = Vector2.zero;
    /// <summary>
    /// Look-drag delta in screen pixels since the previous touch update, and only its x is read, by
    /// GetTurnValue. It is assigned from Vector2 values, so z stays 0.
    /// </summary>
    private Vector3 touchMoveDirection = Vector2.zero;
    private int lookTouchFingerId = -1;

    /// <summary>
    /// Set by a same-direction double tap on the joystick. It is cleared once IsDodgeButtonPressed
    /// reports it, or when the joystick finger lifts.
    /// </summary>
    private bool moveTouchDoubleTap = false;
    /// <summary>
    /// Latch that makes a held attack finger report a single attack; reset when that finger is
    /// released.
    /// </summary>
    private bool attackOnce = false;

    /// <summary>
    /// Joystick direction in degrees, 0 to 360, counterclockwise from screen right, and reset to 0
    /// on release. oldAngle keeps the previous press's angle for the double-tap comparison.
    /// </summary>
    private float angle = 0f;
    private float oldAngle = 0f;

    /// <summary>
    /// Touch hit areas, each the first child of a HUD image rather than the image itself.
    /// </summary>
    private RectTransform moveTouchRect;
    private RectTransform attackTouchRect;
    private RectTransform blockTouchRect;
    private RectTransform exitToMenuTouchRect;
    private RectTransform showStatsTouchRect;
    private RectTransform inventoryImageTouchRect;
    private RectTransform lockTargetImageTouchRect;

    /// <summary>
    /// Time.time before which auto-aim may not search again.
    /// </summary>
    private float autoAimingTime = 0f;
    private MonoPlayer lookTarget = null;

    /// <summary>
    /// Only caches the hit rectangles, and each referenced HUD object needs a child at index 0 for
    /// GetChild(0) to succeed.
    /// </summary>
    public override void Init()
    {
        base.Init();
        moveTouchRect = levelController.moveImageBackground.GetChild(0).GetComponent<RectTransform>();
        attackTouchRect = levelController.attackImage.transform.GetChild(0).GetComponent<RectTransform>();
        blockTouchRect = levelController.blockImage.transform.GetChild(0).GetComponent<RectTransform>();
        exitToMenuTouchRect = levelController.exitToMenuImage.transform.GetChild(0).GetComponent<RectTransform>();
        showStatsTouchRect = levelController.statsImage.transform.GetChild(0).GetComponent<RectTransform>();
        inventoryImageTouchRect = levelController.inventoryImage.GetChild(0).GetComponent<RectTransform>();
        lockTargetImageTouchRect = levelController.lockTargetImage.GetChild(0).GetComponent<RectTransform>();
    }

    /// <summary>
    /// Does nothing without a player that IsMine. While the player is dead it handles only the exit
    /// button, and while a message box is open it handles only releases.
    /// </summary>
    public override void Think()
    {
        if(player == null)
        {
            return;
        }
        if (!player.IsMine())
        {
            return;
        }

        if (player.IsDead())
        {
            MenuTouch();
            return;
        }

        // While a message box is shown, only releases are handled, so a finger held when the box
        // opened can still let go.
        if (@global.messageBoxController.IsMessageBoxShowed())
        {
            TouchEnd();
            return;
        }

        // A dead look target is dropped. Without a target, auto-aim searches at most every 0.5 s:
        // a search at Time.time 10.0 blocks the next until after 10.5, and tapping the lock icon
        // pushes the wait to 3 s.
        if(lookTarget != null)
        {
            if(lookTarget.IsDead())
            {
                SetLookTarget(null);
            }
        }
        else
        {
            if(@global.gameController.IsAutoAimingEnabled() && autoAimingTime < Time.time)
            {
                autoAimingTime = Time.time + 0.5f;
                AutoAiming();
            }
        }

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                int fingerId = touch.fingerId;
                Vector2 position = touch.position;
                // New touches claim a control in priority order: joystick, attack, block, exit to
                // menu, stats, inventory, lock icon. A touch anywhere else becomes the look
                // finger.
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        {
                            if(IsTouchInMoveRadius(position))
                            {
                                moveTouchFingerId = fingerId;
                                angle = CalculateMoveTouchAngle(position);
                                // tapCount 2 marks a quick second tap. It counts as a dodge only
                                // if both presses point into the same sector: 80° then 100° are
                                // both forward, but 80° then 200° (left) is not.
                                if (touch.tapCount == 2)
                                {
                                    int oldDir = GetAngleDir(oldAngle);
                                    int curDir = GetAngleDir(angle);
                                    if(oldDir == curDir)
                                    {
                                        moveTouchDoubleTap = true;
                                    }
                                }
                                // Updated on every joystick press, so each double tap compares
                                // against the press just before it.
                                oldAngle = angle;
                            }
                            else
                            {
                                if (IsTouchInAttackRadius(position))
                                {
                                    attackTouchFingerId = fingerId;
                                    levelController.attackImage.SetHighlighted(true);
                                }
                                else
                                {
                                    if (IsTouchInBlockRadius(position))
                                    {
                                        blockTouchFingerId = fingerId;
                                        levelController.blockImage.SetHighlighted(true);
                                    }
                                    else
                                    {
                                        // Claiming the finger lets its highlight clear on release.
                                        // From the next call, the open message box routes releases
                                        // through TouchEnd.
                                        if(IsTouchInExitToMenuRadius(position))
                                        {
                                            levelController.PlayButtonClickSound();
                                            @global.messageBoxController.ShowBattleExitToMenu();
                                            menuTouchFingerId = fingerId;
                                            levelController.exitToMenuImage.SetHighlighted(true);
                                        }
                                        else
                                        {
                                            // Stats and inventory act only on the press and claim
                                            // no finger.
                                            if(IsTouchShowStatsRadius(position))
                                            {
                                                levelController.PlayButtonClickSound();
                                                levelController.ShowRoundStats();
                                            }
                                            else
                                            {
                                                if(IsTouchInventoryRadius(position))
                                                {
                                                    levelController.PlayInventoryOpenSound();
                                                    @global.messageBoxController.ShowBattleInventory();
                                                }
                                                else
                                                {
                                                    // Reachable only while a target is locked. The 3 s
                                                    // hold keeps auto-aim from relocking at once.
                                                    if(IsTouchLookTargetRadius(position))
                                                    {
                                                        autoAimingTime = Time.time + 3f;
                                                        SetLookTarget(null);
                                                    }
                                                    else
                                                    {
                                                        // A touch anywhere else both starts a look drag and
                                                        // tries to lock onto the enemy under it.
                                                        touchLookLastPosition = position;
                                                        lookTouchFingerId = fingerId;
                                                        TouchOnEnemy(position);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        break;
                    case TouchPhase.Moved:
                        {
                            // Attack and block fingers ignore movement. A moving look finger
                            // stores its delta: from (300,200) to (312,198) gives (12,-2), so
                            // GetTurnValue returns 12.
                            if (moveTouchFingerId == fingerId)
                            {
                                angle = CalculateMoveTouchAngle(position);
                            }
                            else
                            {
                                if (attackTouchFingerId == fingerId) { }
                                else
                                {
                                    if (blockTouchFingerId == fingerId) { }
                                    else
                                    {
                                        if (lookTouchFingerId == fingerId)
                                        {
                                            touchMoveDirection = position - touchLookLastPosition;
                                            touchLookLastPosition = position;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case TouchPhase.Stationary:
                        {
                            // A still look finger zeroes the delta, so turning stops while the
                            // finger rests.
                            if (lookTouchFingerId == fingerId)
                            {
                                touchMoveDirection = Vector2.zero;
                                touchLookLastPosition = position;
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        {
                            // Each release clears only the first control in this chain whose id
                            // matches.
                            if (moveTouchFingerId == fingerId)
                            {
                                moveTouchDoubleTap = false;
                                moveTouchFingerId = -1;
                                // After release the angle is 0 and the knob is recentred. The axis
                                // queries already return 0 because the id is -1.
                                angle = 0;
                                ResetJoystickPos();
                            }
                            else
                            {
                                if (attackTouchFingerId == fingerId)
                                {
                                    attackOnce = false;
                                    attackTouchFingerId = -1;
                                    levelController.attackImage.SetHighlighted(false);
                                }
                                else
                                {
                                    if (blockTouchFingerId == fingerId)
                                    {
                                        blockTouchFingerId = -1;
                                        levelController.blockImage.SetHighlighted(false);
                                    }
                                    else
                                    {
                                        if (lookTouchFingerId == fingerId)
                                        {
                                            touchMoveDirection = Vector2.zero;
                                            lookTouchFingerId = -1;
                                        }
                                        else
                                        {
                                            if(menuTouchFingerId == fingerId)
                                            {
                                                menuTouchFingerId = -1;
                                                levelController.exitToMenuImage.SetHighlighted(false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Releases the fingers lifted while a message box is up, so none stays claimed after it
    /// closes.
    /// </summary>
    private void TouchEnd()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                int fingerId = touch.fingerId;
                switch (touch.phase)
                {
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        {
                            // Attack and block share one check, while move, look and menu are each
                            // checked on their own. An id is therefore cleared from every one of
                            // those three fields that holds it.
                            if (attackTouchFingerId == fingerId)
                            {
                                attackOnce = false;
                                attackTouchFingerId = -1;
                                levelController.attackImage.SetHighlighted(false);
                            }
                            else
                            {
                                if (blockTouchFingerId == fingerId)
                                {
                                    blockTouchFingerId = -1;
                                    levelController.blockImage.SetHighlighted(false);
                                }
                            }
                            if (moveTouchFingerId == fingerId)
                            {
                                moveTouchDoubleTap = false;
                                moveTouchFingerId = -1;
                                angle = 0;
                                ResetJoystickPos();
                            }
                            if (lookTouchFingerId == fingerId)
                            {
                                touchMoveDirection = Vector2.zero;
                                lookTouchFingerId = -1;
                            }
                            if (menuTouchFingerId == fingerId)
                            {
                                menuTouchFingerId = -1;
                                levelController.exitToMenuImage.SetHighlighted(false);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// While dead, only a new touch on the exit button counts. It opens the exit confirmation
    /// without a sound or highlight, and it claims no finger.
    /// </summary>
    private void MenuTouch()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Vector2 position = touch.position;
                var phase = touch.phase;
                if(phase == TouchPhase.Began)
                {
                    if (IsTouchInExitToMenuRadius(position))
                    {
                        @global.messageBoxController.ShowBattleExitToMenu();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Locks onto the nearest living, non-teammate, in-sight player strictly closer than 3 units.
    /// With enemies at 2.5 and 1.8, the one at 1.8 wins, and a lone enemy at exactly 3.0 is
    /// ignored. The local levelController comes from the game controller, and a null one ends the
    /// search.
    /// </summary>
    private void AutoAiming()
    {
        LevelController levelController = @global.gameController.GetLevelController();
        if(levelController == null)
        {
            return;
        }
        float minDistance = 3f;
        MonoPlayer target = null;
        MonoPlayer[] players = levelController.GetActivePlayers();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != player && !players[i].IsDead())
            {
                if (!player.IsTeammate(players[i]))
                {
                    if(player.IsInSight(players[i]))
                    {
                        float curDistance = Vector3.Distance(player.transform.position, players[i].transform.position);
                        if(curDistance < minDistance)
                        {
                            target = players[i];
                            minDistance = curDistance;
                        }
                    }
                }
            }
        }
        if(target != null)
        {
            SetLookTarget(target);
        }
    }

    /// <summary>
    /// Raycasts from the player camera through the touch point, up to 200 units, against the player
    /// and default layers. During the cast the own player is moved to Utils.DEFAULT_IGNORE_RAYCAST
    /// so the ray does not stop on its own body, then it is set back to the player layer. A
    /// default-layer collider hit first blocks the pick. Tapping the already locked enemy toggles
    /// the lock off through SetLookTarget.
    /// </summary>
    private void TouchOnEnemy(Vector2 touchPos)
    {
        RaycastHit hit;
        int layerMask = (1 << Utils.PLAYER_LAYER) | (1 << Utils.DEFAULT_LAYER);
        player.gameObject.layer = Utils.DEFAULT_IGNORE_RAYCAST;
        if (Physics.Raycast(player.GetPlayerCamera().ScreenPointToRay(touchPos), out hit, 200f, layerMask))
        {
            Collider curCollider = hit.collider;
            if(curCollider.gameObject.layer == Utils.PLAYER_LAYER)
            {
                if(curCollider.transform != player.transform)
                {
                    var clickPlayer = curCollider.GetComponent<MonoPlayer>();
                    if(!clickPlayer.IsTeammate(player) && !clickPlayer.IsDead())
                    {
                        SetLookTarget(clickPlayer);
                    }
                }
            }
        }

        player.gameObject.layer = Utils.PLAYER_LAYER;
    }

    /// <summary>
    /// Maps a screen point into the joystick background's local space, offset by half its size. It
    /// moves the knob there, clamped to 25 units, and returns the angle of the unclamped offset.
    /// Vector3.Angle only gives 0 to 180, so offsets below centre become 360 minus that: (0,-10)
    /// gives 90, then 270 (backward), while (-10,0) gives 180 (left). The null camera is the one
    /// Unity uses for a screen-space overlay canvas, and pos is overwritten by the local point.
    /// </summary>
    private float CalculateMoveTouchAngle(Vector2 pos)
    {
        Vector2 moveBackground = levelController.moveImageBackground.rect.size / 2f;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(levelController.moveImageBackground, pos, null, out pos);
        var result = pos - moveBackground;
        var magnitude = result.magnitude;
        if (magnitude > 25f)
        {
            result = result.normalized * 25f;
        }
        levelController.moveImage.anchoredPosition = result;

        float signedAngle = Vector3.Angle(pos - moveBackground, new Vector2(1, 0));
        if (pos.y >= moveBackground.y)
        {

        }
        else if (pos.y < moveBackground.y)
        {
            signedAngle = 180f + (180f - signedAngle);
        }
        return signedAngle;
    }

    private void ResetJoystickPos()
    {
        levelController.moveImage.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// True for any finger on screen, claimed or not.
    /// </summary>
    private bool IsTouchPressed()
    {
        return Input.touchCount > 0;
    }

    /// <summary>
    /// Screen-space hit test with no camera, matching the overlay case; the other button tests
    /// below work the same way.
    /// </summary>
    public bool IsTouchInMoveRadius(Vector2 position)
    {
        RectTransform rectTransform = moveTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    public bool IsTouchInAttackRadius(Vector2 position)
    {
        RectTransform rectTransform = attackTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    public bool IsTouchInBlockRadius(Vector2 position)
    {
        RectTransform rectTransform = blockTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    public bool IsTouchInExitToMenuRadius(Vector2 position)
    {
        RectTransform rectTransform = exitToMenuTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    public bool IsTouchShowStatsRadius(Vector2 position)
    {
        RectTransform rectTransform = showStatsTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    public bool IsTouchInventoryRadius(Vector2 position)
    {
        RectTransform rectTransform = inventoryImageTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    /// <summary>
    /// Reports false while no target is locked, since SetLookTarget hides the lock icon then.
    /// </summary>
    public bool IsTouchLookTargetRadius(Vector2 position)
    {
        if(lookTarget == null)
        {
            return false;
        }
        RectTransform rectTransform = lockTargetImageTouchRect;
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position);
    }

    /// <summary>
    /// Returns whole values only: 1 for the forward sector (45° to 135°, exclusive), -1 for
    /// backward (225° to 315°), else 0.
    /// </summary>
    public override float GetVerticalAxis()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return 0f;
        }
        if (IsTouchPressed() == false)
        {
            return 0f;
        }
        if (moveTouchFingerId < 0)
        {
            return 0f;
        }

        int dir = GetAngleDir(angle);
        if (dir == Utils.DIR_FORWARD)
        {
            return 1f;
        }
        if (dir == Utils.DIR_BACKWARD)
        {
            return -1f;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 for right (up to 45° or from 315°), -1 for left (135° to 225°), else 0. The
    /// sectors do not overlap, so at most one of the two axes is non-zero and movement is
    /// four-directional.
    /// </summary>
    public override float GetHorizontalAxis()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return 0f;
        }
        if (IsTouchPressed() == false)
        {
            return 0f;
        }
        if (moveTouchFingerId < 0)
        {
            return 0f;
        }

        int dir = GetAngleDir(angle);
        if (dir == Utils.DIR_RIGHT)
        {
            return 1f;
        }
        if (dir == Utils.DIR_LEFT)
        {
            return -1f;
        }
        return 0;
    }

    /// <summary>
    /// Sector boundaries fall to the horizontal directions: 45 and 315 are right, 135 and 225 are
    /// left.
    /// </summary>
    private int GetAngleDir(float a)
    {
        if (a > 45f && a < 135f)
        {
            return Utils.DIR_FORWARD;
        }
        if (a > 225f && a < 315f)
        {
            return Utils.DIR_BACKWARD;
        }
        if (a <= 45f || a >= 315f)
        {
            return Utils.DIR_RIGHT;
        }
        if (a >= 135f && a <= 225f)
        {
            return Utils.DIR_LEFT;
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 only when the joystick points backward. Any other state with a finger down
    /// returns 1, even with no joystick finger.
    /// </summary>
    public override float GetMoveAxisDir()
    {
        if (!IsTouchPressed())
        {
            return 0f;
        }
        if (levelController.IsMessageBoxShowed())
        {
            return 0f;
        }

        float moveAxis = GetVerticalAxis();
        if (moveAxis < 0)
        {
            return -1f;
        }
        else
        {
            return 1f;
        }
    }

    /// <summary>
    /// Horizontal look-drag pixels from the latest touch update; the value holds until the look
    /// finger moves, rests or lifts.
    /// </summary>
    public override float GetTurnValue()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return 0f;
        }
        return touchMoveDirection.x;
    }

    public override bool IsUseCharacterMotor()
    {
        return true;
    }

    /// <summary>
    /// The flattened camera look direction gives forward, and (z, 0, -x) is that direction turned a
    /// quarter turn clockwise seen from above: forward (0,0,1) gives right (1,0,0). The sum is not
    /// normalized, and flattening a pitched look direction shortens it.
    /// </summary>
    public override Vector3 GetMoveDirectory()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return Vector3.zero;
        }

        if (!IsTouchPressed())
        {
            return Vector3.zero;
        }

        float vertical = GetVerticalAxis();
        float horizontal = GetHorizontalAxis();

        if (vertical == 0 && horizontal == 0)
        {
            return Vector3.zero;
        }

        Vector3 forward = playerCamera.GetLookDir();
        forward.y = 0;
        Vector3 right = new Vector3(forward.z, 0, -forward.x);
        return (horizontal * right + vertical * forward);
    }

    /// <summary>
    /// Edge-triggered: true on the first query after the attack finger lands, then false until
    /// release resets attackOnce. A hold across 30 queries therefore yields one attack.
    /// </summary>
    public override bool IsAttackButtonPressed()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return false;
        }

        if (!IsTouchPressed())
        {
            return false;
        }
        if (attackTouchFingerId >= 0)
        {
            if (!attackOnce)
            {
                attackOnce = true;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Level-triggered: true on every query while the block finger is held.
    /// </summary>
    public override bool IsBlockButtonPressedDown()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return false;
        }

        if (!IsTouchPressed())
        {
            return false;
        }
        if (blockTouchFingerId >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Consumes the double-tap flag, so one double tap yields one dodge.
    /// </summary>
    public override bool IsDodgeButtonPressed()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return false;
        }

        if (!IsTouchPressed())
        {
            return false;
        }
        if(moveTouchDoubleTap)
        {
            moveTouchDoubleTap = false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passing the locked target again unlocks it, and null always unlocks. The lock icon is shown
    /// exactly when a target remains, so tapping the same enemy twice leaves none.
    /// </summary>
    public override void SetLookTarget(MonoPlayer target)
    {
        if(target != null)
        {
            if(target == lookTarget)
            {
                lookTarget = null;
            }
            else
            {
                lookTarget = target;
            }
        }
        else
        {
            lookTarget = target;
        }
        
        if(levelController.lockTargetImage != null)
        {
            levelController.lockTargetImage.gameObject.SetActive(lookTarget != null);
        }
    }

    public override MonoPlayer GetLookTarget()
    {
        return lookTarget;
    }

    /// <summary>
    /// Drops the lock only when the given player is the current target.
    /// </summary>
    public override void ClearDataFrom(MonoPlayer target)
    {
        if(target == lookTarget)
        {
            SetLookTarget(null);
        }
    }

    /// <summary>
    /// Frees every claimed finger and clears the button highlights and the knob, so input starts
    /// unclaimed after death.
    /// </summary>
    public override void Death()
    {
        SetLookTarget(null);
        moveTouchFingerId = -1;
        attackTouchFingerId = -1;
        levelController.attackImage.SetHighlighted(false);
        blockTouchFingerId = -1;
        levelController.blockImage.SetHighlighted(false);
        attackOnce = false;
        touchMoveDirection = Vector2.zero;
        lookTouchFingerId = -1;
        levelController.statsImage.SetHighlighted(false);
        menuTouchFingerId = -1;
        levelController.exitToMenuImage.SetHighlighted(false);
        ResetJoystickPos();
    }

    /// <summary>
    /// Running is reported whenever no target is locked; locking on turns it off.
    /// </summary>
    public override bool IsRunButtonPressed()
    {
        if (levelController.IsMessageBoxShowed())
        {
            return false;
        }

        return lookTarget == null;
    }
}
