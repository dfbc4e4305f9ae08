/*
 * Defines abilities for each field position, each with a start hook, a per-update hook and an end
 * hook that receive the SoccerPlayer using the ability, plus a duration and a display name. Only
 * the midfielder and striker versions change the player. The midfielder keeps movement allowed and
 * stamina full for a duration of 3. The striker fires a power shot when its 0.5 duration ends.
 */
using UnityEngine;

public abstract class CharAbility : MonoBehaviour
{
    public abstract void StartAbility(SoccerPlayer player);
    public abstract void UpdateAbility(SoccerPlayer player);
    public abstract void EndAbility(SoccerPlayer player);
    /// <summary>
    /// Subclasses that do not override these keep a duration of 1 and the generic name.
    /// </summary>
    public virtual float AbilityDuration => 1f;
    public virtual string AbilityName => "Habilidad Base";
}
public class GoalkeeperBasicAbility : CharAbility
{
    public override float AbilityDuration => 1f;

    public override void StartAbility(SoccerPlayer player)
    {

    }
    public override void UpdateAbility(SoccerPlayer player)
    {

    }
    public override void EndAbility(SoccerPlayer player)
    {

    }
}
public class DefenderBasicAbility : CharAbility
{
    public override float AbilityDuration => 1f;

    public override void StartAbility(SoccerPlayer player)
    {

    }
    public override void UpdateAbility(SoccerPlayer player)
    {

    }
    public override void EndAbility(SoccerPlayer player)
    {

    }
}
public class MidfielderBasicAbility : CharAbility
{
    public override float AbilityDuration => 3f;
    public override string AbilityName => "Estamina máxima";

    public override void StartAbility(SoccerPlayer player)
    {
        player.canMoveWhileUltimate = true;
    }
    public override void UpdateAbility(SoccerPlayer player)
    {
        // The flag is set again on every update, not only at start, so it stays true for the whole
        // duration until EndAbility clears it.
        player.canMoveWhileUltimate = true;
        player.SetMaxStamina();
    }
    public override void EndAbility(SoccerPlayer player)
    {
        player.canMoveWhileUltimate = false;
    }
}
public class StrikerBasicAbility : CharAbility
{
    public override float AbilityDuration => 0.5f;
    public override string AbilityName => "Super Disparo";

    public override void StartAbility(SoccerPlayer player)
    {

    }
    public override void UpdateAbility(SoccerPlayer player)
    {

    }
    public override void EndAbility(SoccerPlayer player)
    {
        // The shot only happens if the player still holds a ball reference when the ability ends.
        // The ball is marked as a power shot first, then shot along lookDirection at the full shot
        // force, with a multiplier of 1.
        if (player.ball != null)
        {
            player.ball.SetPowerShot(true);
            player.StartShootBall(player.lookDirection, 1f * player.GetShotForce());
        }
    }
}
