/*
 * Each frame, maps the linked SoccerPlayer's state and movement onto a named animation on the
 * CustomAnimator of the same object. The skin is chosen once in Start, or again through SetSkin.
 */
using UnityEngine;

public class SoccerPlayerAnimController : MonoBehaviour
{
    [SerializeField] private SoccerPlayer player;

    /// <summary>
    /// Index into the character's playerSkins; SetSkin clamps it, and UI code reads it to pick
    /// portraits.
    /// </summary>
    public int selectedSkin = 0;

    private Animator anim;
    private SpriteRenderer sr;

    private UnityEngine.U2D.Animation.SpriteLibrary spriteLibrary;
    private UnityEngine.U2D.Animation.SpriteResolver spriteResolver;

    // Custom animator
    private CustomAnimator cAnim;

    void Start()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();

        spriteLibrary = GetComponent<UnityEngine.U2D.Animation.SpriteLibrary>();
        spriteResolver = GetComponent<UnityEngine.U2D.Animation.SpriteResolver>();

        if (TryGetComponent<CustomAnimator>(out CustomAnimator customAnim))
            cAnim = customAnim;

        // Runs after cAnim is looked up, because SetSkin does nothing without it.
        SetSkin();
    }

    void Update()
    {
        SetAnimatorValues();
    }

    public void SetSkin()
    {
        // Needs a character with visuals, at least one skin and a CustomAnimator; otherwise the
        // current skin is kept.
        if (player.character != null && player.character.playerVisualsData != null && player.character.playerVisualsData.playerSkins.Length > 0
            && cAnim != null)
        {
            // Clamped to the last skin: selectedSkin 4 with 3 skins gives index 2.
            cAnim.SetSkin(Mathf.Min(selectedSkin, player.character.playerVisualsData.playerSkins.Length - 1));
        }
    }
    
    private void SetAnimatorValues()
    {
        if (cAnim != null)
        {
            float magnitude = player.moveVector.magnitude;

            // True when the flip matches the horizontal direction: flipped and moving left, or
            // unflipped and moving right or with x = 0.
            bool isForward = player.sr.flipX == player.moveVector.x < 0;

            // Tackle, stun and shoot take priority over movement, so these states show their
            // animation even while moving.
            switch ((SoccerPlayer.PlayerStates)player.playerState)
            {
                case SoccerPlayer.PlayerStates.NoMove:
                    cAnim.PlayAnimation("Idle");
                    break;
                
                case SoccerPlayer.PlayerStates.Tackle:
                    cAnim.PlayAnimation("Tackle");
                    break;
                
                case SoccerPlayer.PlayerStates.Stunned:
                    cAnim.PlayAnimation("Stunned");
                    break;
                
                case SoccerPlayer.PlayerStates.Shoot:
                    cAnim.PlayAnimation("Shoot");
                    break;
                
                // Any other state is chosen by speed and facing: zero speed is Idle, facing
                // forward is Run, and moving against the facing is RunBack.
                default:
                    if (magnitude <= 0)
                        cAnim.PlayAnimation("Idle");
                    else if (isForward)
                        cAnim.PlayAnimation("Run");
                    else
                        cAnim.PlayAnimation("RunBack");
                    break;
            }
        }
    }

}
