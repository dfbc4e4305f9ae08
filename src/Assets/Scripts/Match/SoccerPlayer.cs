/*
 * Controls one footballer during a match. Each frame, Update reads the touch and input-system
 * controls and turns latched button presses into pass, shot, run and ability requests. It then
 * chooses a velocity in moveVector, either from the human stick when MatchManager marks this as
 * the controlled player or from an AI routine for the player's position, and applies it with
 * Rigidbody.MovePosition. The playerState field gates all of this: coroutines for kicks, tackles,
 * keeper dives, stuns and goal resets switch the state and hand it back to Move when they finish.
 * Possession is taken in the trigger and collision callbacks, and kicks go through StartShootBall,
 * which drops the ball reference and, for shots, rolls whether the target goal's keeper may catch
 * it, with static flags sharing that permission and the ability states across every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(SpriteRenderer))]
public class SoccerPlayer : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start. Every frame's movement goes through this body's MovePosition, and a
    /// power-shot hit pushes it with AddForce.
    /// </summary>
    private Rigidbody rb;
    private CapsuleCollider cc;
    /// <summary>
    /// Flipped by the orientation methods, with flipX true meaning the sprite faces -x.
    /// UpdateCharacter searches its GameObject for the animation controller.
    /// </summary>
    public SpriteRenderer sr;

    /// <summary>
    /// Velocity in world units per second, with y forced to 0. It is rebuilt every frame by the
    /// behaviours and coroutines, and Update turns it into a per-frame step.
    /// </summary>
    public Vector3 moveVector = Vector3.zero;
    public bool isTeam1;
    /// <summary>
    /// Last non-zero movement direction. It starts toward +x for team 1 and -x for team 2, and it
    /// aims human shots, tackles, knocked-loose balls and the run particles.
    /// </summary>
    public Vector3 lookDirection = Vector3.zero;
    public PlayerCharacter character;
    /// <summary>
    /// Chooses the AI routine in ManageMove and switches on the keeper-only rules for facing,
    /// passing, catching and ability use.
    /// </summary>
    public FootballPosition currentFBPosition;
    /// <summary>
    /// Home spot used by AutoMove, by the defensive shapes and by the teleport after a goal.
    /// </summary>
    public Vector3 startPosition;
    /// <summary>
    /// Only passRange gets a start value here. The shot force, move speed and pass force stay 0
    /// until SetInitialInfo runs in Start, and passRange 6 is the reach used for AI passes and lane
    /// checks.
    /// </summary>
    private float shotForce, moveSpeed, passForce, passRange = 6;
    /// <summary>
    /// Non-null while this player holds the ball. StartShootBall and LoseBall set it back to null,
    /// and most behaviour branches split on it.
    /// </summary>
    public TestBall ball = null;
    /// <summary>
    /// One-frame requests. CheckBallPass and CheckBallShot set them, ManageMove reads them later in
    /// the same Update, and ResetValues clears them at the end of it.
    /// </summary>
    private bool wantsToPass, wantsToShoot;
    private FixedJoystick joystickPlayer;
    private Habilidad SpecialBtn;
   
    /// <summary>
    /// Latched by the public button methods until the matching Check method consumes them. A press
    /// made while the controlled player is not in the Move state stays pending, while a press on a
    /// player that is not controlled is dropped.
    /// </summary>
    public bool buttonPressedDisparo = false;
    public bool buttonPressedPase = false;
    public bool buttonPressedCorrer = false;
    public bool buttonPressedHabilidad = false;
    /// <summary>
    /// Shared by every SoccerPlayer. A striker firing its ability raises the first flag, and
    /// keepers and the save-chance formula read both; each instance's Start clears the striker
    /// flag.
    /// </summary>
    public static bool UltimateDelanteroActiva = false;
    public static bool UltimatePorteroActivo = false;
    /// <summary>
    /// Seconds left before the next tackle or dive. ManageTimers counts it down, and it is set to
    /// tackleCDTime after a tackle or to launchCDTime after a keeper dive.
    /// </summary>
    protected float tackleCD = 0, tackleCDTime = 2, launchCDTime = 1.5f;
    public ParticleSystem particula;
    /// <summary>
    /// Stamina is spent per frame while running and refilled per frame otherwise. velocityoriginal
    /// keeps the character's baseSpeed as read in Start or UpdateCharacter so that OnDisable can
    /// write it back.
    /// </summary>
    private float currentStamina, maxStamina, velocityoriginal;
    /// <summary>
    /// Scales the stats in SetInitialInfo: level 1 uses the base stat, level 13 uses 20, and higher
    /// levels go past 20.
    /// </summary>
    public int lvl = 1;

    /// <summary>
    /// Written each frame by ManageMove: true while human input drives this player, false while an
    /// AI routine does.
    /// </summary>
    public bool controlPlayer = true;

    /// <summary>
    /// Shared catch permission. The save roll after a shot sets it, OnTriggerStay lets a keeper
    /// pick up a loose ball only while it is true, and any pickup resets it to true.
    /// </summary>
    private static bool goalkeeperCanCatch = true;

    /// <summary>
    /// Stored as an int. The values follow the order of PlayerStates, and Movement and the physics
    /// callbacks compare against casts of that enum.
    /// </summary>
    public int playerState; //0 = no move, 1 = move, 2 = auto-move to spot, 3 = tackle, 4 = stunned, 5 = shoot, 6 = launch
    public enum PlayerStates
    {
        NoMove,
        Move,
        AutoMove,
        Tackle,
        Stunned,
        Shoot,
        Launch
    }
    /// <summary>
    /// Move action value from the input system, added to the on-screen joystick in ManageMove.
    /// </summary>
    private Vector2 input = new Vector2();
    [HideInInspector]
    public bool HabilidadActiva = false;
    [HideInInspector]
    public bool canMoveWhileUltimate = false;
    CharAbility CurrentUltimate;
    /// <summary>
    /// -1 means no ability is running. StartUltimate sets the timer and the duration to the same
    /// value, so ManageUltimate recognises the first tick by timer &gt;= duration.
    /// </summary>
    private float UltimateTimerDuration = -1f;
    private float UltimateTimer = 0;
    /// <summary>
    /// Stamina and speed are copied from the character before SetInitialInfo derives the forces.
    /// The touch joystick and the ability button are looked up only when PlayerTouchButtons exists.
    /// </summary>
    void Start()
    {
        UltimateDelanteroActiva = false;
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CapsuleCollider>();
        // Initial facing points at the opponent half: team 1 attacks toward +x, which matches the
        // x clamps elsewhere that keep Team1Goal at the lower x.
        lookDirection = new Vector3(isTeam1 ? 1 : -1, 0, 0);
        currentStamina = maxStamina = character.baseStamina;
        velocityoriginal = character.baseSpeed;

        SetInitialInfo();

        if (PlayerTouchButtons.Instance != null)
        {
            // ManageMove reads this joystick without a null check, so PlayerTouchButtons must
            // exist whenever a player becomes the controlled one.
            joystickPlayer = PlayerTouchButtons.Instance.joystickPlayer;

            if (PlayerTouchButtons.Instance.SpecialBtn.TryGetComponent<Habilidad>(out Habilidad hab))
            {
                // Stays null when the button has no Habilidad component; checkUltimate then fires
                // the ability without checking a charge meter.
                SpecialBtn = hab;
            }
        }
    }

    /// <summary>
    /// All three values use 5 (or 1.2 times speedMult for speed) times the square root of a stat
    /// that rises linearly from its base at level 1 to 20 at level 13. Math.Pow with exponent 1
    /// leaves the fraction unchanged.
    /// </summary>
    private void SetInitialInfo()
    {
        // Example: baseShot 8 gives 5*sqrt(8) ≈ 14.1 at level 1, 5*sqrt(14) ≈ 18.7 at level 7 and
        // 5*sqrt(20) ≈ 22.4 at level 13.
        shotForce = 5 * (float) Math.Sqrt(character.baseShot + (20 - character.baseShot) * Math.Pow((lvl - 1) / 12f , 1));
        // speedMult is applied here, so every run toggle must call this again. Example: baseSpeed
        // 9 at level 1 gives 1.2*3 = 3.6 units per second, or 5.76 while running with speedMult
        // 1.6.
        moveSpeed = speedMult * 0.3f * 4 * (float)Math.Sqrt(character.baseSpeed + (20 - character.baseSpeed) * Math.Pow((lvl - 1) / 12f, 1));
        passForce = 5 * (float)Math.Sqrt(character.basePass + (20 - character.basePass) * Math.Pow((lvl - 1) / 12f, 1));
    }

    public float GetShotForce()
    {
        return shotForce;
    }

    /// <summary>
    /// Swaps the character at runtime and recomputes the forces. stamina and maxStamina keep the
    /// values taken from the character seen in Start.
    /// </summary>
    public void UpdateCharacter(PlayerCharacter newCharacter)
    {
        character = newCharacter;
        velocityoriginal = character.baseSpeed;

        SetInitialInfo();

        // Only refreshes the skin when the sprite's object carries the animation controller;
        // otherwise the swap changes stats alone.
        if (sr.gameObject.TryGetComponent<SoccerPlayerAnimController>(out SoccerPlayerAnimController animController))
        {
            animController.SetSkin();
        }
    }

    /// <summary>
    /// Reads the input-system Move action only when PlayerTouchButtons exists; otherwise input
    /// keeps its last value.
    /// </summary>
    private void ManageInputs()
    {
        if (PlayerTouchButtons.Instance != null)
        {
            input = PlayerTouchButtons.Instance.playerInput.actions["Move"].ReadValue<Vector2>();
        }
    }

    /// <summary>
    /// Frame order matters: the Check methods run before Movement so their one-frame requests reach
    /// ManageMove in the same frame, and ResetValues runs last to clear them.
    /// </summary>
    void Update()
    {
        // With no MatchManager the player keeps playing; otherwise the normal loop runs only while
        // the match is active.
        if (MatchManager.Instance == null || MatchManager.Instance.GameIsActive())
        {
            ManageInputs();
            CheckBallPass();
            CheckBallShot();
            checkUltimate();
            CheckRun();
            Movement();
        }
        else if ((isTeam1 ? 1 : -1) * (MatchManager.Instance.Team1Points - MatchManager.Instance.Team2Points) > 0)
        {
            ManageVictoryMove();
        }
        else
        {
            moveVector = Vector3.zero;
        }
        // Keeps every movement on the pitch plane, whatever the behaviours produced.
        moveVector.y = 0;
        UpdateSpriteOrientation();

        // Outside active play the sprite turns at once, without the flip delay used during play.
        if (MatchManager.Instance != null && (!MatchManager.Instance.GameIsActive()))
            ForceUpdateSpriteOrientation();

        // A player holding the ball moves at 90% of the chosen velocity.
        if (ball != null) moveVector *= 0.9f;

        // Facing changes only while moving, so a player who stops keeps aiming shots and tackles
        // the last way they moved.
        if (moveVector.magnitude > float.Epsilon)
        {
            lookDirection = moveVector.normalized;
        }

        // The ability animation freezes this player unless canMoveWhileUltimate allows movement.
        // MatchManager is read here without the null check used above.
        if (!canMoveWhileUltimate && MatchManager.Instance.managerAnimacionHabilidades.fadeIn) moveVector = Vector3.zero;

        // moveVector is per second. At 3.6 units per second and 60 fps, this step is 0.06 units.
        rb.MovePosition(rb.position + moveVector * Time.deltaTime);

        ManageTimers();
        ResetValues();
    }

    /// <summary>
    /// Stamina changes by a fixed amount per frame, not per second, so the drain rate follows the
    /// frame rate.
    /// </summary>
    private void ResetValues()
    {
        wantsToPass = false;
        wantsToShoot = false;

        // While running, 0.05 is spent per frame. A maxStamina of 100 lasts 2000 frames, and
        // refilling at 0.025 per frame takes 4000 frames.
        if (speedMult > 1)
        {
            if (moveVector.magnitude > 0)
            {
                // Points the run particles along the facing direction, with a ±90° yaw picked by
                // the sign of x; when lookDirection.x is 0 no extra yaw is added.
                particula.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up) * Quaternion.Euler(0, -90 * Math.Sign(lookDirection.x), 0);
            }
            currentStamina -= 0.05f;
            // Running ends automatically at 0 stamina, and SetInitialInfo brings moveSpeed back to
            // walking. CheckRun then stops the particles because speedMult is 1.
            if (currentStamina <= 0)
            {
                currentStamina = 0;
                speedMult = 1;
                SetInitialInfo();
            }
        }
        else
        {
            // Refill while walking is clamped so stamina never exceeds maxStamina.
            currentStamina = Math.Clamp(currentStamina + 0.025f, 0f, maxStamina);
        }
    }

    /// <summary>
    /// Hysteresis state: the sign of the previous frame's moveVector.x, and a countdown that must
    /// run out before the sprite flips.
    /// </summary>
    private int prevOrientation;
    private float orientationTimer;
    private float updateOrientationTime = 0.2f;

    /// <summary>
    /// A change of horizontal direction must hold for updateOrientationTime (0.2 s) before the
    /// sprite flips, so short jitters in x do not make it flicker. With no horizontal motion, the
    /// player faces the ball.
    /// </summary>
    private void UpdateSpriteOrientation()
    {
        // Any sign change, including to or from 0, restarts the 0.2 s wait.
        if (prevOrientation != Math.Sign(moveVector.x))
        {
            orientationTimer = updateOrientationTime;
        }

        if (moveVector.x > 0 && currentFBPosition != FootballPosition.Goalkeeper)
        {
            if (sr.flipX)
            {
                // The timer only counts down while the player keeps moving against the current
                // facing.
                if (orientationTimer <= 0)
                {
                    sr.flipX = false;
                    orientationTimer = updateOrientationTime;
                }
                else orientationTimer -= Time.deltaTime;
            }
        }
        else if (moveVector.x < 0 && currentFBPosition != FootballPosition.Goalkeeper)
        {
            if (!sr.flipX)
            {
                if (orientationTimer <= 0)
                {
                    sr.flipX = true;
                    orientationTimer = updateOrientationTime;
                }
                else orientationTimer -= Time.deltaTime;
            }
        }
        else
        {
            // Standing, or moving straight along z, makes the player face the ball. Inside
            // ±float.Epsilon the current facing is kept.
            float relativePos = (MatchManager.Instance.ball.transform.position - transform.position).x;

            if (relativePos > float.Epsilon)
            {
                sr.flipX = false;
            }
            else if (relativePos < -float.Epsilon)
            {
                sr.flipX = true;
            }
        }
        // Keepers always face the ball, overriding everything above; a ball at the same x leaves
        // flipX false.
        if (currentFBPosition == FootballPosition.Goalkeeper)
        {
            float relativePos = (MatchManager.Instance.ball.transform.position - transform.position).x;

            sr.flipX = relativePos < 0;
        }

        prevOrientation = Math.Sign(moveVector.x);
    }

    /// <summary>
    /// Flips immediately from the sign of moveVector.x. It is used before kicks and tackles and
    /// outside active play, so the sprite matches the action at once.
    /// </summary>
    private void ForceUpdateSpriteOrientation()
    {
        if (moveVector.x > 0)
        {
            sr.flipX = false;
        }
        else if (moveVector.x < 0)
        {
            sr.flipX = true;
        }
        prevOrientation = Math.Sign(moveVector.x);
    }

    /// <summary>
    /// Pass button entry point. It only latches the request, which CheckBallPass handles in the
    /// next Update.
    /// </summary>
    public void PaseBalon()
    {
        Debug.Log(gameObject.name + " Pass pressed");
        buttonPressedPase = true;
    }

    /// <summary>
    /// Shot button entry point. The latched request becomes either a shot or a tackle, depending on
    /// whether the ball is held.
    /// </summary>
    public void DisparoBalon()
    {
        Debug.Log(gameObject.name + " Shoot pressed");
        buttonPressedDisparo = true;
    }

    /// <summary>
    /// Run button entry point. Each accepted press toggles running on or off in CheckRun.
    /// </summary>
    public void Correr()
    {
        Debug.Log(gameObject.name + " Run pressed");
        buttonPressedCorrer = true;
    }

    /// <summary>
    /// Ability button entry point. checkUltimate decides whether the latched press fires.
    /// </summary>
    public void Habilidad()
    {
        Debug.Log(gameObject.name + " Skill pressed");
        buttonPressedHabilidad = true;
    }

    /// <summary>
    /// Turns a latched pass press into wantsToPass. A pass press also hands control to another
    /// teammate, so it shares a per-team switch cooldown held in MatchManager.
    /// </summary>
    private void CheckBallPass()
    {
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this)
        {
            // && binds tighter than ||, so this reads as (team 1 and its timer expired) or (team 2
            // and its timer expired). The press stays latched until the state is Move and the
            // cooldown is over.
            if ((isTeam1 && MatchManager.switchPlayer1CDTimer <= 0 || !isTeam1 && MatchManager.switchPlayer2CDTimer <= 0) &&
                playerState == 1 && buttonPressedPase)
            {
                Debug.Log(character.name + " wants to pass");
                wantsToPass = true;
                buttonPressedPase = false;
                // The cooldown starts when the request is accepted, even if SwitchPlayer later
                // finds no teammate.
                if (isTeam1)
                {
                    MatchManager.switchPlayer1CDTimer = MatchManager.switchPlayerCD;
                }
                else
                {
                    MatchManager.switchPlayer2CDTimer = MatchManager.switchPlayerCD;
                }
            }
        }
        else
        {
            // Presses on a player that is not controlled are discarded, so they cannot fire after
            // control switches to it.
            buttonPressedPase = false;
        }
    }

    /// <summary>
    /// wantsToShoot means a shot when ManageMove finds the ball held, and a tackle when it does
    /// not.
    /// </summary>
    private void CheckBallShot()
    {
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this)
        {
            if (playerState == 1 && buttonPressedDisparo)
            {
                wantsToShoot = true;
                buttonPressedDisparo = false;
            }
        }
        else
        {
            buttonPressedDisparo = false;
        }
    }

    /// <summary>
    /// Field-level run multiplier read by SetInitialInfo. Tackle and Launch declare a local
    /// speedMult of their own that does not touch this field.
    /// </summary>
    private float speedMult = 1f, runSpeedMult = 1.6f;
    /// <summary>
    /// Each accepted press toggles running. Starting needs stamina above 0; stopping always works.
    /// A player that loses control stops running at once.
    /// </summary>
    private void CheckRun()
    {
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this)
        {
            if (playerState == 1 && buttonPressedCorrer)
            {
                // speedMult <= 1 means walking, so this press starts a run.
                if (speedMult <= 1)
                {
                    if (currentStamina > 0)
                    {
                        speedMult = runSpeedMult;
                        SetInitialInfo();
                        if (particula != null && !particula.isPlaying) particula.Play();
                    }
                }
                else
                {
                    speedMult = 1;
                    SetInitialInfo();
                }
                buttonPressedCorrer = false;
            }
        }
        else
        {
            // Losing control cancels the press, the particles and the run, and SetInitialInfo
            // restores walking speed.
            buttonPressedCorrer = false;
            if (particula != null && particula.isPlaying)
            {
                particula.Stop();
            }
            if (speedMult > 1)
            {
                speedMult = 1;
                SetInitialInfo();
            }
        }
        // Runs every frame for every player: the particles stop whenever speedMult drops back to
        // 1, including after ResetValues runs out of stamina.
        if (particula != null)
        {
            if (speedMult <= 1f)
            {
                particula.Stop();
            }
            else
            {
                var shape = particula.shape;
                // Emits sideways relative to the sprite, with a yaw of 90 when facing -x and -90
                // when facing +x.
                shape.rotation = new Vector3(0, sr.flipX ? 90 : -90, 0);
            }
        }

    }

    /// <summary>
    /// Fires the ability only for the controlled, non-keeper player in Move state while some player
    /// owns the ball and no ability of this player is active. A press failing those checks stays
    /// latched for a later frame.
    /// </summary>
    private void checkUltimate()
    {
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this)
        {
            if (!HabilidadActiva && playerState == 1 && currentFBPosition != FootballPosition.Goalkeeper && MatchManager.Instance.GetBallOwner() != null && buttonPressedHabilidad)
            {
                if (SpecialBtn != null)
                {

                    // A full meter (value >= 1) is consumed by resetting it to 0. A lower value
                    // cancels the press outright rather than keeping it latched.
                    if (SpecialBtn.Carga.MeterScrip.Value >= 1)
                    {
                        SpecialBtn.Carga.SetMeterValue(0);
                    }
                    else
                    {
                        buttonPressedHabilidad = false;
                        return;

                    }

                }

                HabilidadActiva = true;
                if(currentFBPosition == FootballPosition.Striker)
                {
                    // Only a striker raises the shared flag that keepers and the save-chance
                    // formula check.
                    UltimateDelanteroActiva = true;
                }

                // Habilidades_Manager is given this player; StartUltimate is public and carries
                // the ability's duration back into ManageUltimate.
                Habilidades_Manager.Instance.UsarHabilidad(this);


                buttonPressedHabilidad = false;
            }
        }

    }

    /// <summary>
    /// Refills stamina to its maximum without touching the running state.
    /// </summary>
    public void SetMaxStamina()
    {
        currentStamina = maxStamina;
    }

    /// <summary>
    /// Timer and duration start equal; ManageUltimate treats timer &gt;= duration as the first tick
    /// and calls StartAbility then.
    /// </summary>
    public void StartUltimate(CharAbility ability)
    {
        CurrentUltimate = ability;
        UltimateTimer = ability.AbilityDuration;
        UltimateTimerDuration = ability.AbilityDuration;
    }

    /// <summary>
    /// The tackle and dive cooldown counts down in scaled time once per Update.
    /// </summary>
    private void ManageTimers()
    {
        if (tackleCD > 0)
        {
            tackleCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Tackle and Launch leave moveVector to their coroutines. Shoot has no case, so during the 0.5
    /// s kick the player keeps the previous frame's velocity.
    /// </summary>
    private void Movement()
    {
        switch (playerState)
        {
            case (int)PlayerStates.NoMove:
                moveVector = Vector3.zero; break;
            case (int)PlayerStates.Move:
                ManageMove(); break;
            case (int)PlayerStates.AutoMove:
                ManageAutoMove(); break;
            case (int)PlayerStates.Tackle:
                //Nothing
                break;
            case (int)PlayerStates.Stunned:
                moveVector = Vector3.zero; break;
            case (int)PlayerStates.Launch:
                break;

        }
    }

    /// <summary>
    /// Angle in degrees along the victory ellipse, kept within 0–360 by the modulo below.
    /// </summary>
    private float victoryRoundDegrees = 0;
    private void ManageVictoryMove()
    {
        // Rotates +x about the vertical axis and scales it onto an ellipse 17.5 units wide in x
        // and 11 in z. At angle 0, team 1 heads to (17.5, 0, 0) and team 2 to (-17.5, 0, 0).
        Vector3 point = Quaternion.Euler(0, (isTeam1 ? 1 : -1) * victoryRoundDegrees, 0) * Vector3.right * (isTeam1 ? 1 : -1);
        point.x *= 17.5f; point.z *= 11f;
        AutoMoveToPosition(point, 1, true);
        // 20 degrees per second, so one lap of the ellipse takes 18 s.
        victoryRoundDegrees += 20 * Time.deltaTime;
        victoryRoundDegrees %= 360;
    }

    /// <summary>
    /// Walks back to startPosition at twice the character's move speed.
    /// </summary>
    private void ManageAutoMove()
    {
        AutoMoveToPosition(startPosition, 2);
    }

    /// <summary>
    /// Returns a velocity toward the target, capped at speed times moveSpeed (or times 4 when
    /// useCharSpeed is false), and never larger than the remaining distance. Example: moveSpeed 3.6
    /// with speed 2 caps at 7.2, and 3 units from the target it moves at 3 units per second,
    /// slowing as it nears.
    /// </summary>
    private void AutoMoveToPosition(Vector3 targetPosition, float speed = 1, bool useCharSpeed = true)
    {
        moveVector = targetPosition - transform.position;
        moveVector.y = 0;
        // A target already reached gives zero instead of normalising a zero vector.
        if (moveVector.magnitude <= float.Epsilon)
        {
            moveVector = Vector3.zero;
            return;
        }
        moveVector = Math.Min(speed * (useCharSpeed ? moveSpeed : 4), moveVector.magnitude) * moveVector.normalized;
    }

    /// <summary>
    /// The controlled player follows human input unless the opposing keeper holds the ball; in that
    /// case, and for every other player, the position's AI routine sets a direction that is then
    /// scaled to moveSpeed.
    /// </summary>
    private void ManageMove()
    {
        SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();

        // While the opposing keeper holds the ball, even the controlled player falls through to
        // its AI routine.
        bool opponentGoalKeeperHasBall = ballOwner != null && ballOwner.isTeam1 != isTeam1 && ballOwner.currentFBPosition == FootballPosition.Goalkeeper;

        // A pass request is handled first and ends this frame's movement handling, so a same-frame
        // shot request is dropped by ResetValues.
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this && wantsToPass)
        {
            wantsToPass = false;
            ForceUpdateSpriteOrientation();
            SwitchPlayer();
            return;
        }

        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this && !opponentGoalKeeperHasBall)
        {
            controlPlayer = true;
            // Joystick and input-system values are added and then normalised, so using both at
            // once does not move the player faster.
            moveVector.x = joystickPlayer.Horizontal;
            moveVector.z = joystickPlayer.Vertical;
            moveVector.x += input.x;
            moveVector.z += input.y;

            // Normalising a zero vector gives zero, so no input means standing still at any
            // moveSpeed.
            moveVector = moveVector.normalized; moveVector *= moveSpeed;

            // Ability timing only advances while this player is the controlled one.
            ManageUltimate();

            // Holding the ball turns the shot press into a full-power shot along the facing
            // direction; StartShootBall also starts the save roll.
            if (ball != null && wantsToShoot)
            {
                ForceUpdateSpriteOrientation();
                StartShootBall(lookDirection.normalized, shotForce);
                return;
            }
            else if (tackleCD <= 0 && wantsToShoot)
            {
                ForceUpdateSpriteOrientation();
                StartTackle(lookDirection.normalized, 2f);
                return;
            }
        }
        else
        {
            // The behaviours only set a direction here; the magnitude is fixed below.
            switch (currentFBPosition)
            {
                case FootballPosition.Goalkeeper:
                    GoalKeeperBehavior(); break;
                case FootballPosition.Defender:
                    DefenderBehavior(); break;
                case FootballPosition.Midfielder:
                    MidfielderBehavior(); break;
                case FootballPosition.Striker:
                    StrikerBehavior(); break;
            }

            controlPlayer = false;

            // The AI tries a shot after its behaviour; a behaviour that already passed has cleared
            // ball, so no second kick happens.
            if (ball != null)
            {
                ShootToGoal();
            }
            // Thresholds that set moveVector to zero in the behaviours survive this step, because
            // normalising zero gives zero.
            moveVector = moveVector.normalized; moveVector *= moveSpeed;
        }

    }

    /// <summary>
    /// Runs StartAbility on the first tick, UpdateAbility while time remains, and EndAbility once,
    /// after which the duration goes back to -1. A zero duration starts and ends in the same call.
    /// </summary>
    private void ManageUltimate()
    {
        if (CurrentUltimate != null && UltimateTimerDuration >= 0)
        {
            if (UltimateTimer >= UltimateTimerDuration)
            {
                CurrentUltimate.StartAbility(this);
            }

            // Unscaled time, so the ability length does not change when Time.timeScale changes.
            UltimateTimer -= Time.unscaledDeltaTime;
            if (UltimateTimer > 0)
            {
                CurrentUltimate.UpdateAbility(this);
            }
            else
            {
                UltimateTimer = 0;
                UltimateTimerDuration = -1f;
                CurrentUltimate.EndAbility(this);
            }
        }
        else
        {
            // With no ability running, the timer state is held at its idle values.
            UltimateTimer = 0;
            UltimateTimerDuration = -1f;
        }
    }

    /// <summary>
    /// Sweeps three capsules (radius 1.5, length passRange) along the move direction and 10° to
    /// each side. When one hits an opposing player, the original direction is turned by (±)(1 +
    /// i/2)*30 degrees, alternating sign with i (i=0 gives +30), and the search stops.
    /// </summary>
    private void RotateIfCollision()
    {
        Vector3 originalDir = moveVector;
        for (int i = 0; i < 12; i++)
        {
            bool foundCollision = false;
            for (int j = 0; j < 3; j++)
            {
                Vector3 bestDir = Quaternion.Euler(0, 10 * (1 - j), 0) * moveVector.normalized;
                Physics.CapsuleCast(transform.position, transform.position + passRange * bestDir, 1.5f, bestDir, out RaycastHit hit, passRange, LayerMask.GetMask("Players"));
                // A missed cast leaves hit.collider null, which this check relies on; teammates in
                // the way do not change the direction.
                if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player) && player.isTeam1 != isTeam1)
                {
                    moveVector = Quaternion.Euler(0, ((i % 2 == 0 ? 1 : -1) * (1 + i / 2) * 30), 0) * originalDir;
                    foundCollision = true;
                    break;
                }
            }
            if (foundCollision) break;
        }
    }

    /// <summary>
    /// With the ball, the keeper holds near startPosition and passes to a nearby free teammate.
    /// Without it, the keeper stays inside a box in front of its own goal that shrinks when the
    /// ball is near, tackles opponents close by, and dives at shots it can reach.
    /// </summary>
    private void GoalKeeperBehavior()
    {
        if (ball != null)
        {
            // The nearest teammate to the ball, leaving the keeper out, with passRange as the
            // distance argument.
            SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position, isTeam1, new List<SoccerPlayer> { this }, passRange);
            Vector3 backToGoal = startPosition - transform.position; backToGoal.y = 0;
            moveVector = backToGoal;
            // Within 2 units of startPosition the keeper stays still instead of creeping back.
            if (moveVector.magnitude < 2)
            {
                moveVector = Vector3.zero;
            }

            // Passes only when that teammate has no opponent within 6 units.
            if (closestPlayer != null && MatchManager.Instance.GetClosePlayers(closestPlayer.transform.position, !isTeam1, new List<SoccerPlayer>(), 6).Length == 0)
            {
                Vector3 thisToClosest = closestPlayer.transform.position - transform.position; thisToClosest.y = 0;
                // A wider capsule (radius 3) checks the lane. The pass goes ahead when the first
                // player hit is another teammate or nothing is hit, and it always targets
                // closestPlayer even if a different teammate was hit.
                Physics.CapsuleCast(transform.position, transform.position + passRange * thisToClosest.normalized, 3, thisToClosest.normalized, out RaycastHit hit, passRange, LayerMask.GetMask("Players"));
                if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
                {
                    if (player.isTeam1 == isTeam1 && player != this)
                    {
                        Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                        if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                        else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                        StartShootBall(closestPlayer.transform.position);
                    }
                }
                else
                {
                    Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                    if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                    else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                    StartShootBall(closestPlayer.transform.position);
                }
            }
            else if (closestPlayer == null && moveVector.magnitude < 2)
            {
                moveVector = new Vector3(isTeam1 ? 1 : -1, 0, 0);
            }
        }
        else
        {
            SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();
            TestBall b = MatchManager.Instance.ball;
            Transform goal = isTeam1 ? MatchManager.Instance.Team1Goal : MatchManager.Instance.Team2Goal;
            Rigidbody ballRb = b.GetComponent<Rigidbody>();

            Vector3 pos = b.transform.position;
            Vector3 dir = pos - transform.position; dir.y = 0;

            // Box sizes in front of the goal: x is the depth out from the goal, y is the width
            // along z. The default is 5 by 12.35 and the smallest is 1.45 by 5.3.
            Vector2 hitbox = new Vector2(5, 12.35f);
            Vector2 hitbox1 = new Vector2(1.45f, 5.3f);
            Vector2 defaultHitbox = hitbox;

          
            Debug.DrawRay(ballRb.position, ballRb.linearVelocity.normalized * 100f, Color.red);

            //DisparocontraArco


            if (UltimateDelanteroActiva)
            {
                Debug.Log("ultimateActiva = " + UltimateDelanteroActiva);
                // While a striker's ability is active, each keeper without the ball sweeps a
                // 0.5-radius sphere up to 100 units along the ball's velocity, ignoring the
                // Players and Stadium layers and hitting triggers too.
                int mask = ~(LayerMask.GetMask("Players") | LayerMask.GetMask("Stadium"));
                
                if(Physics.SphereCast(new Ray(ballRb.position, ballRb.linearVelocity.normalized), 0.5f, out RaycastHit hit, 100, mask, QueryTriggerInteraction.Collide))
                {
                    Debug.Log("Hit con: " + hit.collider.name + " | Tag: " + hit.collider.tag);

                    
                    // A Goal hit records the targeted goal in the shared static field and triggers
                    // this keeper's ability. Any other hit clears the striker flag for every
                    // player.
                    if (hit.collider.CompareTag("Goal"))
                    {
                        ultimoArcoApuntado = hit.collider.gameObject;

                        print("ultimoArcoApuntado: " + ultimoArcoApuntado.name);
                        
                        Habilidades_Manager.Instance.UsarHabilidad(this); 

                    }
                    else
                    {
                        UltimateDelanteroActiva = false;
                        Debug.Log("ultimateActiva = " + UltimateDelanteroActiva);

                    }
                }
            }


            //FinDisparo




            if (ballOwner != null)
            {
                // With an owner, the box shrinks with the ball's x distance from the goal.
                // Example: a distance of 9 gives InverseLerp(6, 12, 9) = 0.5, so the box is
                // (3.225, 8.825); at 6 or closer it is the smallest box, and at 12 or farther it
                // is full size.
                float diff = Math.Abs(pos.x - goal.position.x);
                float minDiff = 6, maxDiff = 12;
                float lerpVal = Mathf.InverseLerp(minDiff, maxDiff, diff);

                hitbox = Vector2.Lerp(hitbox1, hitbox, lerpVal);
            }

            // The keeper leaves its holding box only when the ball is within 5.7 in x and 6.5 in z
            // of its goal.
            if (Math.Abs(pos.x - goal.position.x) <= 5.7f && Mathf.Abs(pos.z - goal.position.z) <= 6.5f)
            {
                if (ballOwner != null)
                {
                    if (ballOwner.isTeam1 != isTeam1)
                    {
                        hitbox = defaultHitbox;
                        // An opposing owner within 2 units with the cooldown over triggers a
                        // tackle; otherwise the keeper heads for the ball.
                        if (dir.magnitude < 2 && tackleCD <= 0)
                        {
                            StartTackle(dir.normalized);
                        }
                        else
                        {
                            moveVector = dir;
                        }

                    }
                    else
                    {
                        // When a teammate owns the ball near goal, the smallest box keeps the
                        // keeper tight to the line.
                        hitbox = hitbox1;
                        if (dir.magnitude > Time.deltaTime * moveSpeed)
                        {
                            moveVector = dir;
                        }
                        else
                        {
                            moveVector = Vector3.zero;
                        }
                    }
                }
                else if (ballOwner == null)
                {
                    // A loose ball near goal restores the full box, and the keeper reacts to shots
                    // moving faster than 1.5 units per second.
                    hitbox = defaultHitbox;
                    moveVector = dir;

                    Vector3 ballVel = ballRb.linearVelocity;
                    ballVel.y = 0;
                    if (ballVel.magnitude > 1.5f)
                    {
                        print("Probabilidad de atajar: " + probabilityAtajada + " % | Random: " + randomAtaja);
                    }

                        if (ballRb.linearVelocity.magnitude > 1.5f)
                        {

                            Vector3 ballToGoalkeeper = transform.position - pos; ballToGoalkeeper.y = 0;

                            // A ball moving away from the keeper ends the method here, so the
                            // keeper heads straight at the ball and skips the box clamp below.
                            if (Vector3.Dot(ballVel, ballToGoalkeeper) <= 0)
                            {
                                return;
                            }

                            // A ball heading almost straight at the keeper (within about 25.8°,
                            // cosine 0.9) also returns early, and the keeper heads straight at it.
                            if (Vector3.Dot(ballVel.normalized, ballToGoalkeeper.normalized) > 0.9f)
                            {
                                return;
                            }

                            Vector3 predicted = pos;
                            // Samples the ball's path every 0.2 s up to 1.8 s ahead and takes the
                            // first point the keeper can reach: 3 units of dive reach plus
                            // moveSpeed times the elapsed time. It then aims 0.1 s further along
                            // the path.
                            for (int i = 0; i < 10; i++)
                            {
                                Vector3 predicted_i = pos + 0.2f * i * ballVel;
                                Vector3 disTo_i = predicted_i - transform.position; disTo_i.y = 0;

                                if (disTo_i.magnitude <= 3 + 0.2f * i * moveSpeed)
                                {
                                    predicted = predicted_i + 0.1f * ballVel;
                                    moveVector = predicted - transform.position;
                                    break;
                                }
                            }

                            // If no sample was reachable, predicted stays at the ball's current
                            // position, so the dive happens only if the ball is already within 3
                            // units.
                            Vector3 disTo = predicted - transform.position; disTo.y = 0;
                            if (disTo.magnitude <= 3 && tackleCD <= 0)
                            {
                                print("tackle");
                                StartLaunch(disTo.normalized);
                            }
                        }

                }
            }


            // Any moveVector set above is replaced from here on; what the branches contribute is
            // the box choice and any tackle or dive they started. The ball position is clamped
            // into the box, which extends from the goal toward midfield.
            if (goal.position.x > 0) pos.x = Mathf.Clamp(pos.x, goal.position.x - hitbox.x, goal.position.x);
            else pos.x = Mathf.Clamp(pos.x, goal.position.x, goal.position.x + hitbox.x);
            pos.z = Mathf.Clamp(pos.z, goal.position.z - 0.5f * hitbox.y, goal.position.z + 0.5f * hitbox.y);

            // Lerp covers deltaTime*40 of the gap (all of it below 40 fps). Steps no bigger than
            // one frame's travel are dropped. Example at 60 fps with moveSpeed 3.6: the threshold
            // is 0.06, so a 0.09 gap (step 0.06) leaves the keeper still.
            Vector3 desiredPos = Vector3.Lerp(transform.position, pos, Time.deltaTime * 40); desiredPos -= transform.position; desiredPos.y = 0;
            if (desiredPos.magnitude > Time.deltaTime * moveSpeed)
            {
                moveVector = desiredPos;
            }
            else
            {
                moveVector = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// With the ball, a defender passes to the nearest outfield teammate when the lane is clear, or
    /// carries it on. Without it, the defender presses, marks or holds a shifted home spot
    /// depending on who owns the ball and which lane it is in.
    /// </summary>
    private void DefenderBehavior()
    {
        TestBall b = MatchManager.Instance.ball;

        if (ball != null)
        {
            // Pass candidates exclude this player and the team's keeper, at any distance.
            SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position, isTeam1, new List<SoccerPlayer> { this, MatchManager.Instance.GetTeamGoalKeeper(isTeam1) }, float.MaxValue);
            if (closestPlayer != null)
            {

                Vector3 directionToClosest = closestPlayer.transform.position - transform.position; directionToClosest.y = 0;
                // A teammate counts as an option when they are a striker, level with or ahead
                // toward the attack (dx >= 0 for team 1, <= 0 for team 2), or when two or more
                // opponents are within 3 units of this defender.
                bool close = closestPlayer.currentFBPosition == FootballPosition.Striker || (isTeam1 && directionToClosest.x >= 0) || (!isTeam1 && directionToClosest.x <= 0) || MatchManager.Instance.GetClosePlayers(transform.position, !isTeam1, new List<SoccerPlayer>(), 3).Length >= 2;
                if (directionToClosest.magnitude <= passRange && close)
                {
                    moveVector = directionToClosest;
                    // Radius 1.5 lane check. The pass goes ahead when the first player hit is a
                    // teammate or nothing is hit; an opponent in the lane leaves the defender
                    // walking toward the teammate.
                    Physics.CapsuleCast(transform.position, transform.position + passRange * moveVector.normalized, 1.5f, moveVector.normalized, out RaycastHit hit, passRange, LayerMask.GetMask("Players"));
                    if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
                    {
                        if (player.isTeam1 == isTeam1)
                        {
                            Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                            if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                            else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                            StartShootBall(closestPlayer.transform.position);
                        }
                    }
                    else
                    {
                        Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                        if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                        else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                        StartShootBall(closestPlayer.transform.position);
                    }
                }
                else if (close)
                {
                    // Follow towards the ball
                    if (directionToClosest.magnitude > 10)
                    {
                        // When the teammate is more than 10 away, only the x part is followed,
                        // which keeps the defender in its lane.
                        moveVector = new Vector3(directionToClosest.x, 0, 0);
                    }
                    else
                    {
                        moveVector = directionToClosest;
                    }
                }
                else
                {
                    // With no good pass, the defender dribbles toward the opponent goal; while far
                    // away (over 10) and not level in x (over 4), it moves along x only.
                    Vector3 directionToGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position; directionToGoal.y = 0;
                    moveVector = directionToGoal;
                    if (directionToGoal.magnitude > 10 && Math.Abs(directionToGoal.x) > 4)
                    {
                        moveVector.z = 0;
                    }
                }
            }
            else
            {
                // With no teammate found, the defender carries the ball straight toward the
                // opponent half.
                moveVector = new Vector3(isTeam1 ? 1 : -1, 0, 0);
            }

            // Runs after every branch, so even a pass direction may be turned away from an
            // opponent ahead.
            RotateIfCollision();

        }
        else
        {
            //ballowner
            if (MatchManager.Instance.GetBallOwner() != null)
            {
                SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();

                if (ballOwner.isTeam1 != isTeam1)
                {
                    Vector3 ballPos = b.transform.position - transform.position; ballPos.y = 0;
                    // Pressing starts only once the ball is more than 3.5 units into this team's
                    // own half (x below -3.5 for team 1).
                    bool pushDef = isTeam1 ? b.transform.position.x < -3.5f : b.transform.position.x > 3.5f;
                    // Lanes split the pressing. With 2 defenders, each covers the z side of its
                    // start spot. With 3, the centre one (start z 0) covers |z| < 8 and the outer
                    // ones cover z >= 8 or z <= -8; other counts leave pushDef as it is.
                    switch (MatchManager.Instance.GetTeamDefenders(isTeam1).Count)
                    {
                        case 2: pushDef &= startPosition.z > 0 ? b.transform.position.z > 0 : b.transform.position.z < 0; break;
                        case 3: pushDef &= startPosition.z == 0 ? (b.transform.position.z > -8 && b.transform.position.z < 8) : startPosition.z > 0 ? b.transform.position.z >= 8 : b.transform.position.z <= -8; break;
                    }
                    // The defender presses when its lane is active, the ball is within 3 or more
                    // than 10 away, or it is the team's designated receiver; none of these apply
                    // when the opposing keeper holds the ball.
                    if ((pushDef || ballPos.magnitude < 3 || ballPos.magnitude > 10 || this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                        && ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                    {
                        moveVector = ballPos;

                        // A tackle needs the cooldown over, the ball parented to a player (held),
                        // and a distance under 1.5.
                        if (tackleCD <= 0 && b.transform.parent != null && ballPos.magnitude < 1.5f)
                        {
                            StartTackle(ballPos.normalized);
                            return;
                        }
                    }
                    else
                    {
                        // Otherwise the defender marks the opponent nearest the ball within 6,
                        // leaving out their keeper and the current owner, and stops within 2 units
                        // of them.
                        SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(b.transform.position, !isTeam1, new List<SoccerPlayer> { MatchManager.Instance.GetTeamGoalKeeper(!isTeam1), MatchManager.Instance.GetBallOwner() }, 6);
                        if (closestPlayer != null && ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                        {
                            Vector3 defToPlayer = closestPlayer.transform.position - transform.position; defToPlayer.y = 0;
                            moveVector = defToPlayer;
                            if (moveVector.magnitude < 2)
                            {
                                moveVector = Vector3.zero;
                            }
                        }
                        else
                        {
                            // The home spot shifts toward the ball by 75% of its x and 25% of its
                            // z unless the opposing keeper holds it. Example: start (-10,0,4) with
                            // the ball at (8,0,-4) gives a target of (-4,0,3).
                            Vector3 backToGoal = startPosition - transform.position;
                            if (ballOwner.currentFBPosition != FootballPosition.Goalkeeper) backToGoal += new Vector3(0.75f * b.transform.position.x, 0, 0.25f * b.transform.position.z);
                            backToGoal.y = 0;
                            moveVector = backToGoal;
                            if (moveVector.magnitude < 2)
                            {
                                moveVector = Vector3.zero;
                            }
                        }
                    }
                }
                else
                {
                    // Support position while a teammate has the ball: 3 units behind the owner in
                    // x, and at least 3 units away in z.
                    Transform goal1 = MatchManager.Instance.Team1Goal; Transform goal2 = MatchManager.Instance.Team2Goal;
                    Vector3 point = Vector3.zero;
                    if (ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                    {
                        // Math.Clamp throws when min exceeds max, so Team1Goal.x + 1 must not
                        // exceed Team2Goal.x - 1.
                        point.x = Math.Clamp(isTeam1 ? ballOwner.transform.position.x - 3 : ballOwner.transform.position.x + 3, goal1.position.x + 1, goal2.position.x - 1);
                        // A defender more than 6 units off centre moves back to z 0; otherwise it
                        // keeps its z.
                        point.z = Math.Abs(transform.position.z) > 6 ? 0 : transform.position.z;
                        // Within 3 units of the owner in z, it moves to exactly 3 away on the side
                        // it is already on.
                        if (Math.Abs(ballOwner.transform.position.z - transform.position.z) < 3)
                        {
                            if (transform.position.z >= ballOwner.transform.position.z) point.z = ballOwner.transform.position.z + 3;
                            else point.z = ballOwner.transform.position.z - 3;
                        }
                    }
                    else
                    {
                        // When the own keeper holds the ball, defenders go back to their home
                        // spots.
                        point = startPosition;
                    }

                    Vector3 desiredPos = point - transform.position; desiredPos.y = 0;
                    moveVector = desiredPos;
                    if (moveVector.magnitude < 2)
                    {
                        moveVector = Vector3.zero;
                    }

                }
            }
            else
            {
                // Loose ball: the same lane rules as above, but pressing starts anywhere in the
                // own half (threshold 0 instead of 3.5) and there is no far-ball rule.
                Vector3 ballPos = b.transform.position - transform.position; ballPos.y = 0;
                Vector3 backToInitial = startPosition - transform.position + new Vector3(0.75f * b.transform.position.x, 0, 0.25f * b.transform.position.z); backToInitial.y = 0;
                bool pushDef = isTeam1 ? b.transform.position.x < 0 : b.transform.position.x > 0;
                switch (MatchManager.Instance.GetTeamDefenders(isTeam1).Count)
                {
                    case 2: pushDef &= startPosition.z > 0 ? b.transform.position.z > 0 : b.transform.position.z < 0; break;
                    case 3: pushDef &= startPosition.z == 0 ? (b.transform.position.z > -8 && b.transform.position.z < 8) : startPosition.z > 0 ? b.transform.position.z >= 8 : b.transform.position.z <= -8; break;
                }
                if (pushDef || ballPos.magnitude < 3 || this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                {
                    moveVector = ballPos;
                }
                else
                {
                    moveVector = backToInitial;
                    if (backToInitial.magnitude < 2)
                    {
                        moveVector = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the defender logic with midfield thresholds. Passes skip defenders and the keeper,
    /// pressing covers a central band of x, and support positions sit 1 unit behind the owner and 6
    /// units wide.
    /// </summary>
    private void MidfielderBehavior()
    {
        TestBall b = MatchManager.Instance.ball;

        if (ball != null)
        {
            // Pass candidates exclude this player, the keeper and every defender of this team.
            SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position, isTeam1, new List<SoccerPlayer> { this, MatchManager.Instance.GetTeamGoalKeeper(isTeam1) }.Concat(MatchManager.Instance.GetTeamDefenders(isTeam1)).ToList(), float.MaxValue);
            if (closestPlayer != null)
            {

                Vector3 directionToClosest = closestPlayer.transform.position - transform.position; directionToClosest.y = 0;
                // Here team 1 needs the teammate at least 1 unit ahead in x, while team 2 accepts
                // any teammate level or ahead.
                bool close = closestPlayer.currentFBPosition == FootballPosition.Striker || (isTeam1 && directionToClosest.x >= 1) || (!isTeam1 && directionToClosest.x <= 0) || MatchManager.Instance.GetClosePlayers(transform.position, !isTeam1, new List<SoccerPlayer>(), 3).Length >= 2;
                if (directionToClosest.magnitude <= passRange && close)
                {
                    moveVector = directionToClosest;
                    Physics.CapsuleCast(transform.position, transform.position + passRange * moveVector.normalized, 1.5f, moveVector.normalized, out RaycastHit hit, passRange, LayerMask.GetMask("Players"));
                    if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
                    {
                        if (player.isTeam1 == isTeam1)
                        {
                            Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                            if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                            else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                            StartShootBall(closestPlayer.transform.position);
                        }
                    }
                    else
                    {
                        Debug.Log(gameObject.name + " passes the ball to " + closestPlayer.gameObject.name);
                        if (isTeam1) MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                        else MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                        StartShootBall(closestPlayer.transform.position);
                    }
                }
                else if (close)
                {
                    // Follow towards the ball
                    if (directionToClosest.magnitude > 10)
                    {
                        moveVector = new Vector3(directionToClosest.x, 0, 0);
                    }
                    else
                    {
                        moveVector = directionToClosest;
                    }
                }
                else
                {
                    Vector3 directionToGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position; directionToGoal.y = 0;
                    moveVector = directionToGoal;
                    if (directionToGoal.magnitude > 10 && Math.Abs(directionToGoal.x) > 4)
                    {
                        moveVector.z = 0;
                    }
                }
            }
            else
            {
                moveVector = new Vector3(isTeam1 ? 1 : -1, 0, 0);
            }

            RotateIfCollision();

        }
        else
        {
            //ballowner
            if (MatchManager.Instance.GetBallOwner() != null)
            {
                SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();

                if (ballOwner.isTeam1 != isTeam1)
                {
                    Vector3 ballPos = b.transform.position - transform.position; ballPos.y = 0;
                    // Midfielders press only while the ball is within 4 units of the centre line
                    // in x.
                    bool pushMid = Math.Abs(b.transform.position.x) < 4;
                    switch (MatchManager.Instance.GetTeamMidfielders(isTeam1).Count)
                    {
                        case 2: pushMid &= startPosition.z > 0 ? b.transform.position.z > 0 : b.transform.position.z < 0; break;
                        case 3: pushMid &= startPosition.z == 0 ? (b.transform.position.z > -8 && b.transform.position.z < 8) : startPosition.z > 0 ? b.transform.position.z >= 8 : b.transform.position.z <= -8; break;
                    }
                    if ((pushMid || ballPos.magnitude < 3 || ballPos.magnitude > 10 || this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                        && ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                    {
                        moveVector = ballPos;

                        if (tackleCD <= 0 && b.transform.parent != null && ballPos.magnitude < 1.5f)
                        {
                            StartTackle(ballPos.normalized);
                            return;
                        }
                    }
                    else
                    {
                        SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(b.transform.position, !isTeam1, new List<SoccerPlayer> { MatchManager.Instance.GetTeamGoalKeeper(!isTeam1), MatchManager.Instance.GetBallOwner() }, 6);
                        if (closestPlayer != null && ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                        {
                            Vector3 midToPlayer = closestPlayer.transform.position - transform.position; midToPlayer.y = 0;
                            moveVector = midToPlayer;
                            if (moveVector.magnitude < 2)
                            {
                                moveVector = Vector3.zero;
                            }
                        }
                        else
                        {
                            Vector3 backToGoal = startPosition - transform.position;
                            if (ballOwner.currentFBPosition != FootballPosition.Goalkeeper) backToGoal += new Vector3(0.75f * b.transform.position.x, 0, 0.25f * b.transform.position.z);
                            backToGoal.y = 0;
                            moveVector = backToGoal;
                            if (moveVector.magnitude < 2)
                            {
                                moveVector = Vector3.zero;
                            }
                        }
                    }
                }
                else
                {
                    Transform goal1 = MatchManager.Instance.Team1Goal; Transform goal2 = MatchManager.Instance.Team2Goal;
                    Vector3 point = Vector3.zero;
                    if (ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                    {
                        // Support spot 1 unit behind the owner in x, clamped between the goals
                        // like the defender's.
                        point.x = Math.Clamp(isTeam1 ? ballOwner.transform.position.x - 1 : ballOwner.transform.position.x + 1, goal1.position.x + 1, goal2.position.x - 1);
                        // A midfielder within 5 units of centre moves out to z ±8 on its own side;
                        // wider ones keep their z.
                        point.z = Math.Abs(transform.position.z) < 5 ? (transform.position.z >= 0 ? +8 : -8) : transform.position.z;
                        // Keeps at least 6 units between this midfielder and the owner along z.
                        if (Math.Abs(ballOwner.transform.position.z - transform.position.z) < 6)
                        {
                            if (transform.position.z >= ballOwner.transform.position.z) point.z = ballOwner.transform.position.z + 6;
                            else point.z = ballOwner.transform.position.z - 6;
                        }
                    }
                    else
                    {
                        point = startPosition;
                    }

                    Vector3 desiredPos = point - transform.position; desiredPos.y = 0;
                    moveVector = desiredPos;
                    if (moveVector.magnitude < 2)
                    {
                        moveVector = Vector3.zero;
                    }

                }
            }
            else
            {
                Vector3 ballPos = b.transform.position - transform.position; ballPos.y = 0;
                Vector3 backToInitial = startPosition - transform.position + new Vector3(0.75f * b.transform.position.x, 0, 0.25f * b.transform.position.z); backToInitial.y = 0;
                // With the ball loose, the central pressing band widens to 5 units.
                bool pushMid = Math.Abs(b.transform.position.x) < 5;
                switch (MatchManager.Instance.GetTeamMidfielders(isTeam1).Count)
                {
                    case 2: pushMid &= startPosition.z > 0 ? b.transform.position.z > 0 : b.transform.position.z < 0; break;
                    case 3: pushMid &= startPosition.z == 0 ? (b.transform.position.z > -8 && b.transform.position.z < 8) : startPosition.z > 0 ? b.transform.position.z >= 8 : b.transform.position.z <= -8; break;
                }
                if (pushMid || ballPos.magnitude < 3 || this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                {
                    moveVector = ballPos;
                }
                else
                {
                    moveVector = backToInitial;
                    if (backToInitial.magnitude < 2)
                    {
                        moveVector = Vector3.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// With the ball, the striker drives at the opponent goal and passes forward when crowded.
    /// Without it, the striker chases opponents, drops back when their keeper holds the ball, or
    /// runs ahead of the team's furthest player.
    /// </summary>
    private void StrikerBehavior()
    {
        if (ball != null)
        {
            Vector3 directionToGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position; directionToGoal.y = 0;
            moveVector = directionToGoal;
            if (directionToGoal.magnitude > 10 && Math.Abs(directionToGoal.x) > 4)
            {
                moveVector.z = 0;
            }

            //check for closeness to goal and enemies.
            bool shouldShootBallMoreAggressive = false;
            // More than 2 opponents within 15 of the ball counts as crowded.
            if (MatchManager.Instance.GetClosePlayers(ball.transform.position, !isTeam1, new List<SoccerPlayer>(), 15).Length > 2)
            {
                shouldShootBallMoreAggressive = true;
            }

            if (shouldShootBallMoreAggressive)
            {
                List<SoccerPlayer> players = MatchManager.Instance.GetClosePlayers(ball.transform.position, isTeam1, new List<SoccerPlayer> { this}, 15).ToList();
                // Pass targets are teammates within 15 of the ball who are further toward the
                // attack than this striker.
                List<SoccerPlayer> possibleTargets = players.FindAll(x => isTeam1 ? (x.transform.position.x > transform.position.x) : (x.transform.position.x < transform.position.x));

                players = players.FindAll(x => !possibleTargets.Contains(x)).FindAll(x => Math.Abs(x.transform.position.x - transform.position.x) < 6);

                if (possibleTargets.Count > 0)
                {
                    foreach (SoccerPlayer possibleTarget in possibleTargets)
                    {
                        // Unlike the defender and midfielder checks, a pass here needs the cast to
                        // hit a teammate; an empty cast does not pass. The first target that
                        // passes ends the loop.
                        Physics.CapsuleCast(transform.position, possibleTarget.transform.position, 1.5f, moveVector.normalized, out RaycastHit hit, Vector3.Distance(transform.position, possibleTarget.transform.position), LayerMask.GetMask("Players"));
                        if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
                        {
                            if (player.isTeam1 == isTeam1)
                            {
                                PassBallToPlayer(possibleTarget);
                                break;
                            }
                        }
                    }
                }


            }
            RotateIfCollision();

        }
        else
        {
            //ballowner
            if (MatchManager.Instance.GetBallOwner() != null)
            {
                SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();

                if (ballOwner.isTeam1 != isTeam1)
                {
                    // Against an opposing owner the striker heads for the ball, unless that owner
                    // is their keeper.
                    Vector3 ballPos = MatchManager.Instance.ball.transform.position - transform.position; ballPos.y = 0;
                    moveVector = ballPos;
                    // Against a keeper the striker heads back home instead and never tackles.
                    if (ballOwner.currentFBPosition == FootballPosition.Goalkeeper)
                    {
                        Vector3 backToInitial = startPosition - transform.position; backToInitial.y = 0;
                        moveVector = backToInitial;
                        return;
                    }
                    // Same tackle rule as the other positions: cooldown over, ball held, distance
                    // under 1.5.
                    if (tackleCD <= 0 && MatchManager.Instance.ball.transform.parent != null && ballPos.magnitude < 1.5f)
                    {
                        StartTackle(ballPos.normalized);
                        return;
                    }
                }
                else
                {
                    Transform goal1 = MatchManager.Instance.Team1Goal; Transform goal2 = MatchManager.Instance.Team2Goal;
                    Vector3 point = Vector3.zero;
                    if (ballOwner.currentFBPosition == FootballPosition.Goalkeeper)
                    {
                        // When the own keeper holds the ball, the striker targets a point 3 units
                        // from the keeper on the line toward itself, and stays put if already
                        // within 3 of that point.
                        point = ballOwner.transform.position + 3 * (transform.position - ballOwner.transform.position).normalized; point.y = 0;
                        if (Vector2.Distance(new Vector2(point.x, point.z), new Vector2(transform.position.x, transform.position.z)) < 3)
                        {
                            point = transform.position;
                        }
                    }
                    else
                    {
                        // Otherwise it runs 3 units beyond the x that
                        // MatchManager.GetMaxReachExceptPlayer reports for its teammates, clamped
                        // between the goals.
                        point.x = Math.Clamp(MatchManager.Instance.GetMaxReachExceptPlayer(this) + (isTeam1 ? 3 : -3), goal1.position.x + 1, goal2.position.x - 1);
                        point.z = Math.Abs(transform.position.z) > 4 ? 0 : transform.position.z;
                        // A striker within 4 units of centre keeps its z, a wider one returns to
                        // 0, and it stays at least 2 units from the owner in z.
                        if (Math.Abs(ballOwner.transform.position.z - transform.position.z) < 2)
                        {
                            if (transform.position.z >= ballOwner.transform.position.z) point.z = ballOwner.transform.position.z + 2;
                            else point.z = ballOwner.transform.position.z - 2;
                        }
                    }

                    Vector3 desiredPos = point - transform.position; desiredPos.y = 0;
                    moveVector = desiredPos;
                    if (moveVector.magnitude < 2)
                    {
                        moveVector = Vector3.zero;
                    }

                }
            }
            else
            {
                // Loose ball: the striker always chases it.
                Vector3 ballPos = MatchManager.Instance.ball.transform.position - transform.position; ballPos.y = 0;
                moveVector = ballPos;
            }
        }
    }

    /// <summary>
    /// Marks the target as the team's designated receiver, whom defenders and midfielders also
    /// chase, before kicking at pass force.
    /// </summary>
    private void PassBallToPlayer(SoccerPlayer target)
    {
        Debug.Log(gameObject.name + " passes the ball to " + target.gameObject.name);
        if (isTeam1) MatchManager.Instance.player1ShouldGetBall = target;
        else MatchManager.Instance.player2ShouldGetBall = target;
        StartShootBall(target.transform.position);
    }

    /// <summary>
    /// Outfield AI only shoots inside min(shotForce, 10) of the opponent goal with no opponent in a
    /// radius-1.5 capsule 6 units ahead. Example: shotForce 14.1 gives a range of 10, and a weak
    /// shotForce of 8 gives a range of 8.
    /// </summary>
    private void ShootToGoal()
    {
        if (currentFBPosition == FootballPosition.Goalkeeper) return;
        Vector3 directionToGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position; directionToGoal.y = 0;
        if (directionToGoal.magnitude < Math.Min(shotForce, 10))
        {
            bool noThreats = true;
            // Only opposing players count as threats; a teammate in the lane does not block the
            // shot.
            Physics.CapsuleCast(transform.position, transform.position + 6 * directionToGoal.normalized, 1.5f, directionToGoal.normalized, out RaycastHit hit, 6, LayerMask.GetMask("Players"));
            if (hit.collider != null && hit.collider.TryGetComponent<SoccerPlayer>(out SoccerPlayer player) && player.isTeam1 != isTeam1)
            {
                noThreats = false;
            }
            if (noThreats)
            {
                Debug.Log("Shoot to goal");
                StartShootBall(directionToGoal.normalized, shotForce);

            }
        }
    }

    /// <summary>
    /// Holding the ball, the player passes to the nearest teammate within 8 in the movement
    /// direction and takes control of them. Without the ball, control goes to the teammate nearest
    /// the ball at any distance.
    /// </summary>
    private void SwitchPlayer()
    {
        if (MatchManager.Instance != null)
        {
            SoccerPlayer closestPlayer;
            if (ball != null)
            {
                closestPlayer = MatchManager.Instance.GetClosestPlayerInDirection(transform.position, moveVector.normalized, isTeam1, new List<SoccerPlayer> { this }, 8);
                // If no teammate lies in that direction, nothing is passed and control stays here.
                if (closestPlayer != null) StartShootBall(closestPlayer.transform.position);
            }
            else closestPlayer = MatchManager.Instance.GetClosestPlayer(MatchManager.Instance.ball.transform.position, isTeam1, new List<SoccerPlayer> { this }, float.MaxValue);

            if (closestPlayer != null) SwitchToPlayer(closestPlayer);
        }
    }

    /// <summary>
    /// Only reassigns MatchManager.playerControl; from the next frame, the input checks and
    /// ManageMove follow the new player.
    /// </summary>
    private void SwitchToPlayer(SoccerPlayer newPlayer)
    {
        if (newPlayer != null)
        {
            MatchManager.Instance.playerControl = newPlayer;
            Debug.Log("Switching from player " + character.name + " to player: " + newPlayer.character.name);
        }
    }

    /// <summary>
    /// Pass kick: horizontal direction toward the point at passForce. It needs ball to be non-null,
    /// and unlike the shot overload it starts no save roll.
    /// </summary>
    public void StartShootBall(Vector3 point)
    {
        MatchManager.Instance.SetLastShooter(this);
        playerState = (int)PlayerStates.Shoot;
        Vector3 direction = point - transform.position;
        direction.y = 0;
        ball.Shoot(direction.normalized, passForce);
        // Cleared before the kick coroutine so the player cannot kick the same ball again, and the
        // Shoot state stops OnTriggerStay from picking it straight back up for 0.5 s.
        ball = null;
        StartCoroutine(Shoot());
    }

    /// <summary>
    /// Shot kick at the given speed. Only this overload starts CheckAfterShoot, so only shots roll
    /// for a keeper save.
    /// </summary>
    public void StartShootBall(Vector3 direction, float speed)
    {
        MatchManager.Instance.SetLastShooter(this);
        playerState = (int)PlayerStates.Shoot;
        ball.Shoot(direction.normalized, speed);
        StartCoroutine(CheckAfterShoot());
        ball = null;
        StartCoroutine(Shoot());
    }

    /// <summary>
    /// Plays the kick sound when an AudioManager exists, then holds the Shoot state for 0.5 s
    /// before returning to Move.
    /// </summary>
    private IEnumerator Shoot()
    {
        if (AudioManager.Instance != null) AudioManager.Instance.PlaySoundFXClip(MatchManager.Instance.kickSFX, transform.position);

        Debug.Log(gameObject.name + ": " + character.name + " kicked the ball");

        yield return new WaitForSeconds(0.5f);
        playerState = (int)PlayerStates.Move;
    }

    /// <summary>
    /// The first frame's velocity is set here, and the coroutine takes over from its first step.
    /// </summary>
    private void StartTackle(Vector3 direction, float forceMult = 2f)
    {
        moveVector = direction * forceMult;
        StartCoroutine(Tackle(direction, forceMult));
    }

    /// <summary>
    /// The local speedMult falls from 1 to 0 at 2 per second, so the lunge lasts about 0.5 s. Its
    /// speed drops linearly from forceMult*moveSpeed, e.g. 7.2 with moveSpeed 3.6, covering about
    /// 1.8 units.
    /// </summary>
    private IEnumerator Tackle(Vector3 direction, float forceMult = 2f)
    {
        playerState = (int)PlayerStates.Tackle;
        float speedMult = 1f;
        while (speedMult > 0)
        {
            moveVector = forceMult * moveSpeed * speedMult * direction.normalized;
            speedMult -= 2 * Time.deltaTime;
            yield return null;
        }
        // The cooldown starts only after the lunge ends, so the next tackle comes at least 2.5 s
        // after this one began.
        tackleCD = tackleCDTime;
        playerState = (int)PlayerStates.Move;
        Debug.Log(gameObject.name + ": " + character.name + " tackled");
    }

    /// <summary>
    /// Keeper dive: the same decay as a tackle at double force, e.g. 14.4 units per second falling
    /// to 0 over about 0.5 s.
    /// </summary>
    private void StartLaunch(Vector3 direction, float forceMult = 4f)
    {
        moveVector = direction * forceMult;
        StartCoroutine(Launch(direction, forceMult));
    }

    private IEnumerator Launch(Vector3 direction, float forceMult = 4f)
    {
        playerState = (int)PlayerStates.Launch;
        float speedMult = 1f;
        Debug.Log(gameObject.name + ": " + character.name + " launched");

        while (speedMult > 0)
        {
            moveVector = forceMult * moveSpeed * speedMult * direction.normalized;
            speedMult -= 2 * Time.deltaTime;
            yield return null;
        }
        // A keeper who caught the ball during the dive plays on at once; one who missed stays in
        // NoMove for another 1.5 s.
        tackleCD = launchCDTime;
        if (ball != null)
            playerState = (int)PlayerStates.Move;
        else
        {
            playerState = (int)PlayerStates.NoMove;
            yield return new WaitForSeconds(1.5f);
            print("Moviendose");
            playerState = (int)PlayerStates.Move;
        }
    }

    /// <summary>
    /// Holds the Stunned state, which blocks movement and the trigger and collision reactions, for
    /// the given scaled time and then returns to Move.
    /// </summary>
    private IEnumerator Stunned(float time)
    {
        playerState = (int)PlayerStates.Stunned;
        float stunTime = time;
        while (stunTime > 0)
        {
            stunTime -= Time.deltaTime;
            yield return null;
        }
        playerState = (int)PlayerStates.Move;
    }

    /// <summary>
    /// Freezes the player for 3 s, then walks them home in AutoMove for 3 s, then teleports them to
    /// startPosition and resumes Move.
    /// </summary>
    public void StartGoalBehavior()
    {
        playerState = (int)PlayerStates.NoMove;
        StartCoroutine(GoalBehavior());
    }

    private IEnumerator GoalBehavior()
    {
        playerState = (int)PlayerStates.NoMove;
        yield return new WaitForSeconds(3f);
        playerState = (int)PlayerStates.AutoMove;
        // The teleport happens 3 s after AutoMove starts, whether or not the walk home has
        // finished.
        SetToInitialPosition(3f);
    }

    public void SetToInitialPosition(float waitTime)
    {
        StartCoroutine(ResetPositionAfterGoal(waitTime));
    }

    private IEnumerator ResetPositionAfterGoal(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // The height is kept; only x and z come from startPosition.
        transform.position = new Vector3(startPosition.x, transform.position.y, startPosition.z);
        playerState = (int)PlayerStates.Move;
    }
    /// <summary>
    /// Shared by all players: the goal the last ability shot was heading for, and the latest save
    /// chance and dice value used by the catch rule.
    /// </summary>
    public static GameObject ultimoArcoApuntado;
    public static int probabilityAtajada = 0;
    public static int randomAtaja = 0;
    

    /// <summary>
    /// Meant to run on the keeper of the goal being shot at. A base chance is chosen from the two
    /// ability flags, then moved by the keeper's reflexes and reach against the last shooter's
    /// shot, each as a fraction of its maximum worth up to 10 points.
    /// </summary>
    public float CalculateProbabilityAtajada()
    {
      
        // On a keeper instance this looks up the keeper of its own team.
        SoccerPlayer goalkeeper = MatchManager.Instance.GetTeamGoalKeeper(isTeam1);
        SoccerPlayer shooter = MatchManager.Instance.lastShooter;

        print("Alcance + reflejos " + goalkeeper.character.baseReflexes + " + " + goalkeeper.character.baseReach + " Tiro " + shooter.character.baseShot);


        float probability = 0f;
        if (!UltimateDelanteroActiva && !UltimatePorteroActivo)
        {
            probability = 75f;
        }
        else if (UltimateDelanteroActiva && !UltimatePorteroActivo)
        {
            probability = 5f;
        }
        else if (UltimateDelanteroActiva && UltimatePorteroActivo)
        {
            probability = 25f;
        }
        // Solo la habilidad del portero: sube la base 20 puntos, como contra la del delantero (de 5 a 25)
        else if (!UltimateDelanteroActiva && UltimatePorteroActivo)
        {
            probability = 95f;
        }

        // Example: no abilities active, keeper reflexes and reach at their maximum and shooter
        // shot at its maximum gives 75 + 10 + 10 - 10 = 85.
        probability += goalkeeper.character.baseReflexes / goalkeeper.character.maxReflexes * 10f + goalkeeper.character.baseReach / goalkeeper.character.maxReach * 10f - shooter.character.baseShot / shooter.character.maxShot * 10f;
        // Clamped to 1–99 and truncated, so no shot is certain to be saved or to score. A striker
        // ability against a weak keeper and a strong shooter, 5 + 0 + 0 - 10 = -5, gives 1.
        probability = (int)Mathf.Clamp(probability, 1, 99);
        print("Probabilidad de atajada calculada: " + probability + " %");
        return probability;

    }


   


    /// <summary>
    /// Handles touching the ball while playing: power shots stun, loose balls are picked up, and
    /// tackling steals a held ball. Players that are stunned, frozen or walking home ignore the
    /// ball.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (playerState == (int)PlayerStates.Stunned || playerState == (int)PlayerStates.NoMove || playerState == (int)PlayerStates.AutoMove) return;

        if (other.TryGetComponent<TestBall>(out TestBall b))
        {
            // A ball flagged as a goal is ignored so that nobody picks it out of the net.
            if (b.isGoal) return;
            if (b.transform.parent == null)
            {
                // A loose power shot pushes the player 5 units per second away from the ball and
                // stuns them for 0.8 s instead of being caught.
                if (b.GetPowerShot())
                {
                    Vector3 relativeToCenter = other.transform.position - transform.position;
                    relativeToCenter.y = 0;

                    rb.AddForce(5f * relativeToCenter.normalized, ForceMode.VelocityChange);
                    StartCoroutine(Stunned(0.8f));
                }
                else if (playerState != (int)PlayerStates.Shoot
                    && (currentFBPosition != FootballPosition.Goalkeeper || goalkeeperCanCatch))
                {
                    // Any player picks up a loose ball except during their own kick. A keeper also
                    // needs the shared catch permission, and every pickup sets it back to true for
                    // the next shot.
                    b.SetPlayerParent(transform);
                    goalkeeperCanCatch = true;
                }
            }
            else if (b.transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer ballOwner))
            {
                // A steal needs this player to be tackling and empty-handed, and the owner to be
                // an opponent and not a keeper; the ball is then reparented to this player.
                if (playerState == (int)PlayerStates.Tackle && ball == null && ballOwner.isTeam1 != isTeam1 && ballOwner.currentFBPosition != FootballPosition.Goalkeeper)
                {
                    ballOwner.LoseBall();
                    b.SetPlayerParent(transform);
                }
            }
        }
    }

    /// <summary>
    /// Knocks the ball loose when a tackle body-checks an opposing outfield owner. The ball is shot
    /// along this player's facing at speed 5 instead of being taken.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (playerState == (int)PlayerStates.Stunned || playerState == (int)PlayerStates.NoMove || playerState == (int)PlayerStates.AutoMove) return;

        if (collision.gameObject.TryGetComponent<SoccerPlayer>(out SoccerPlayer player) && player.ball != null)
        {
            if (MatchManager.Instance.GetBallOwner() != null && MatchManager.Instance.GetBallOwner() == player && playerState == (int)PlayerStates.Tackle && ball == null && player.isTeam1 != isTeam1 && player.currentFBPosition != FootballPosition.Goalkeeper)
            {
                player.LoseBall();
                MatchManager.Instance.ball.Shoot(lookDirection.normalized, 5);
            }
        }
    }

    /// <summary>
    /// Stuns the owner for 0.8 s and clears their ball reference; the caller takes care of the ball
    /// itself.
    /// </summary>
    public void LoseBall()
    {
        StartCoroutine(Stunned(0.8f));
        ball = null;
    }


    /// <summary>
    /// Play-mode debug drawing: the carry direction, a 3-unit circle matching the keeper's dive
    /// reach, and spheres along the ball's velocity.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!Application.isPlaying) return;
        if (ball != null)
        {
            Gizmos.color = Color.red;

            Vector3 p1 = transform.position;

            Gizmos.DrawLine(p1, p1 + 5f * moveVector.normalized);
        }

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, 3);

        Gizmos.color = Color.cyan;
        if (MatchManager.Instance != null)
        {
            Vector3 p1 = MatchManager.Instance.ball.GetComponent<Rigidbody>().position;

            Vector3 dir = MatchManager.Instance.ball.GetComponent<Rigidbody>().linearVelocity.normalized;

            float maxDistance = 100f;
            float step = 0.5f;
            int steps = 20;


            // 21 spheres of radius 0.5 every 5 units out to 100, matching the sphere-casts that
            // check whether the ball is heading for a goal.
            for (int i = 0; i <= steps; i++)
            {
                float t = (float)i / steps;
                Vector3 pos = p1 + dir * maxDistance * t;
                Gizmos.DrawWireSphere(pos, step);
            }
        }
    }

    /// <summary>
    /// Fraction of stamina from 0 to 1; a character with zero base stamina makes this 0/0.
    /// </summary>
    public float GetStaminaRatio()
    {
        return currentStamina / maxStamina;
    }

    /// <summary>
    /// Rolls the save for a fresh shot. If a 0.5-radius sweep along the ball's velocity (ignoring
    /// Players and Stadium) hits a Goal, the dice decide the shared catch permission; any other hit
    /// allows catching. When nothing is hit, the permission is left as it was.
    /// </summary>
    public void Calcular_atajada_si_esta_apuntando_alArco()
    {

        // Unlike the keeper's ability check, this cast passes no trigger option, so whether
        // trigger goals are hit follows the physics default.
        int mask = ~(LayerMask.GetMask("Players") | LayerMask.GetMask("Stadium"));
        Rigidbody ballRb = MatchManager.Instance.ball.GetComponent<Rigidbody>();

        if (Physics.SphereCast(new Ray(ballRb.position, ballRb.linearVelocity.normalized), 0.5f, out RaycastHit hit, 100, mask))
        {
            Debug.Log("Hit con2: " + hit.collider.name + " | Tag2: " + hit.collider.tag);

            if (hit.collider.CompareTag("Goal"))
            {
                // Random.Range with floats covers 0 to 100, truncated to an int.
                randomAtaja = (int)UnityEngine.Random.Range(0f, 100f);

                // La probabilidad es la del portero del arco al que va el tiro
                probabilityAtajada = (int)MatchManager.Instance.GetTeamGoalKeeper(hit.collider.transform == MatchManager.Instance.Team1Goal).CalculateProbabilityAtajada();

                // The save succeeds when the dice are at or below the chance: with a chance of 78,
                // values 0–78 succeed, roughly 79%.
                if (randomAtaja <= probabilityAtajada)
                {
                    goalkeeperCanCatch = true;
                    print("Gano la probabilidad");
                    print("goalkeepercancatch"+goalkeeperCanCatch);
                }
                else
                {
                    goalkeeperCanCatch = false;
                    print("Pierdo la probabilidad");
                    print("goalkeepercancatch" + goalkeeperCanCatch);
                }
            }
            else
            {
                print("No apunto al arco");
                // A shot that misses every goal leaves keepers free to catch it.
                goalkeeperCanCatch = true;
                print("goalkeepercancatch" + goalkeeperCanCatch);
            }


        }


    }



    /// <summary>
    /// Started only by the shot overload of StartShootBall, so the ball's velocity from the kick is
    /// in place before the sweep.
    /// </summary>
    private IEnumerator CheckAfterShoot()
    {
        // Esperar al siguiente ciclo de física para que la pelota empiece a moverse
        yield return new WaitForFixedUpdate();

        Calcular_atajada_si_esta_apuntando_alArco();
    }



    /// <summary>
    /// Writes the captured baseSpeed back onto the character object when this component is
    /// disabled.
    /// </summary>
    private void OnDisable()
    {
        character.baseSpeed = velocityoriginal;
    }


}
