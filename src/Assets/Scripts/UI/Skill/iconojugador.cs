/*
 * Moves a marker under one player of its team each frame. For team 1 that is the controlled player
 * when there is one, otherwise the ball owner. The stamina slider and direction arrow show only
 * for a controlled player.
 */
using UnityEngine;
using UnityEngine.UI;

public class iconojugador : MonoBehaviour
{
    //atributo 
    public bool isTeam1;
    public GameObject iconoCirculo;
    public GameObject iconoTriangulo;
    public GameObject iconoDireccion;
    private SoccerPlayer player;
    public Slider slider;

    // Update is called once per frame
    void Update()
    {
        // Team 2 markers always follow the ball owner; team 1 markers prefer MatchManager's
        // controlled player.
        SoccerPlayer soccerPlayer = (MatchManager.Instance.playerControl != null && isTeam1) ? MatchManager.Instance.playerControl : MatchManager.Instance.GetBallOwner();
        // Candidates from the other team are rejected, so the marker keeps its previous player, or
        // none.
        if (soccerPlayer != null && soccerPlayer.isTeam1 == isTeam1)
        {
            player = soccerPlayer;
            iconoCirculo.SetActive(true);
            iconoTriangulo.SetActive(true);

            if (iconoDireccion != null)
                iconoDireccion.SetActive(player.controlPlayer);
            slider.gameObject.SetActive(player.controlPlayer);
        }
        if (player != null) {
            slider.value = player.GetStaminaRatio();

            // Follows the player on x and z but keeps its own height.
            transform.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
            // Skipped for zero movement, where LookRotation has no direction, so the arrow keeps
            // its last heading.
            if(iconoDireccion != null && player.moveVector.magnitude > 0)
                iconoDireccion.transform.rotation = Quaternion.LookRotation(player.moveVector, Vector3.up) * iconoDireccion.transform.parent.rotation * Quaternion.Euler(0f,0f,90f);
        }
    }
}
