/*
 * Turns on-screen button taps and Input System actions into actions of the soccer player currently
 * under control. Start hooks each assigned button's onClick to a method that reads
 * MatchManager.Instance.playerControl and forwards the call, doing nothing while that is null. The
 * action callbacks send a submit event to the matching button, so a key or gamepad press goes
 * through the same onClick path as a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PlayerTouchButtons : MonoBehaviour {
    /// <summary>
    /// Every instance sets this in Awake, so other scripts reach the one that woke last.
    /// </summary>
    public static PlayerTouchButtons Instance;
    public FixedJoystick joystickPlayer;
    public Button ShootBtn, SwitchBtn, RunBtn, SpecialBtn;
    public PlayerInput playerInput;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Clears the static reference only while it still points here, so destroying an older copy
    /// leaves a newer one reachable.
    /// </summary>
    private void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    /// <summary>
    /// Unassigned buttons are skipped; afterwards the playerInput field is replaced by the
    /// PlayerInput on this same GameObject.
    /// </summary>
    void Start() {
        if (ShootBtn != null) {
            ShootBtn.onClick.AddListener(DisparoBalon);
        }
        if (SwitchBtn != null) {
            SwitchBtn.onClick.AddListener(PaseBalon);
        }
        if (RunBtn != null) {
            RunBtn.onClick.AddListener(Correr);
        }
        if (SpecialBtn != null) {
            SpecialBtn.onClick.AddListener(Habilidad);
        }

        // Referencia al script de Player Input
        playerInput = GetComponent<PlayerInput>();
    }
    public void Shoot(InputAction.CallbackContext callbackContext) {
        // Started and canceled callbacks are ignored; the submit event makes the Button invoke its
        // onClick listeners, here DisparoBalon.
        if (callbackContext.performed && !ShootBtn.IsPressed()) {
            ExecuteEvents.Execute(ShootBtn.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
    public void Switch(InputAction.CallbackContext callbackContext) {
        if (callbackContext.performed && !SwitchBtn.IsPressed()) {
            ExecuteEvents.Execute(SwitchBtn.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
    public void Run(InputAction.CallbackContext callbackContext) {
        if (callbackContext.performed && !RunBtn.IsPressed()) {
            ExecuteEvents.Execute(RunBtn.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }
    public void Special(InputAction.CallbackContext callbackContext) {
        if (callbackContext.performed && !SpecialBtn.IsPressed()) {
            ExecuteEvents.Execute(SpecialBtn.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
        }
    }

    public void PaseBalon() {
        SoccerPlayer player = MatchManager.Instance.playerControl;
        if (player != null) {
            player.PaseBalon();
        }
    }

    public void DisparoBalon() {
        SoccerPlayer player = MatchManager.Instance.playerControl;
        if (player != null) {
            player.DisparoBalon();
        }
    }

    public void Correr() {
        SoccerPlayer player = MatchManager.Instance.playerControl;
        if (player != null) {
            player.Correr();
        }
    }

    public void Habilidad() {
        SoccerPlayer player = MatchManager.Instance.playerControl;
        if (player != null) {
            player.Habilidad();
        }
    }
}
