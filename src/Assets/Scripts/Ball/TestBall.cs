/*
 * Keeps the ball either attached to a SoccerPlayer or moving freely under Rigidbody physics, and
 * drives its visuals from that state. Each Update either places the held ball in front of its
 * holder or lets physics move it. In both cases Update spins the sprite, aims the particles and
 * keeps a ground marker under the ball. SetPlayerParent, Shoot, ShootToPoint and ResetBall move
 * possession by reparenting the ball, and SetPlayerParent and ResetBall also keep the holder's
 * ball reference in step. The power-shot look is turned on by SetPowerShot from outside, and
 * turned off on pickup, on a bounce off anything but a player, or when the ball stops. Goal
 * detection reports one goal to MatchManager and then stays latched by isGoal until the delayed
 * reset puts the ball back at the centre.
 */
using UnityEngine;
using System.Collections;

public class TestBall : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start, so every method that touches velocity needs Start to have run first.
    /// </summary>
    private Rigidbody rb;
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private Transform FieldMarker;
    /// <summary>
    /// Latch for goal detection: OnTriggerStay runs on every physics step while the ball is inside
    /// a goal trigger, so this stops a second report; only ResetBallInTime clears it.
    /// </summary>
    public bool isGoal = false;
    public int lastTeam = 0;

    [Header("Trail")]
    [SerializeField] private float distanceFromCenter = 0.6f;

    private TrailRenderer trail;

    [SerializeField] private Gradient normalColor;
    [SerializeField] private Gradient powerColor;
    private bool powerShot = false;

    [Header("Particles")]
    [SerializeField] private ParticleSystem particleSystem;

    [Header("SFX")]
    public AudioClip bounceSFX;

    void Start()
    {
        rb = GetComponent<Rigidbody>();

        if (TryGetComponent<TrailRenderer>(out TrailRenderer tr))
            trail = tr;

        if (particleSystem != null)
            particleSystem.gameObject.SetActive(false);
    }

    void Update()
    {
        // Si la pelota está siendo controlada por el jugador
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer p))
        {
            // Example: lookDirection (3,0,4) normalizes to (0.6,0,0.8), and times 0.6 gives
            // (0.36,0,0.48); the y on the next line keeps the ball's current height.
            Vector3 pos = (distanceFromCenter * p.lookDirection.normalized);
            transform.localPosition = new Vector3(pos.x, transform.localPosition.y, pos.z);

            // The trail is hidden while dribbling so it only draws behind a loose ball.
            if (trail != null)
                trail.enabled = false;
            
            // The holder's input vector drives the spin because SetPlayerParent zeroes the
            // Rigidbody velocity at pickup.
            RotateWithVelocity(p.moveVector);

            // Desactivar si se activa
            if (powerShot)
                SetPowerShot(false);
        }
        else
        {
            // Activar trail si se activa
            if (trail != null)
                trail.enabled = true;

            // A loose ball spins twice as fast per unit of speed as a held one.
            RotateWithVelocity(rb.linearVelocity, 2f);
            RotateParticleSystem(rb.linearVelocity);
        }

        RotateParticleSystem(rb.linearVelocity);

        // The marker is projected onto a plane just above y = 0 and forced to face upward,
        // whatever the ball's height or rotation.
        Vector3 markerPos = transform.position;
        markerPos.y = 0.01f;
        FieldMarker.position = markerPos;
        FieldMarker.eulerAngles = new Vector3(90, 0, 0);
    }

    /// <summary>
    /// The spin rate is 60 * multiplier * speed degrees per second, with negative z when velocity.x
    /// &gt;= 0 and positive z otherwise; e.g. speed 5 with multiplier 2 gives 600 deg/s, times the
    /// frame's deltaTime.
    /// </summary>
    public void RotateWithVelocity(Vector3 velocity, float multiplier = 1)
    {
        if (sprite != null && velocity.magnitude > 0)
            sprite.transform.Rotate((velocity.x >= 0 ? 1 : -1) * new Vector3(0, 0, -multiplier * 60 * velocity.magnitude * Time.deltaTime));
    }
    
    // Rota los componentes del sistema de partículas en la dirección del movimiento de la pelota
    public void RotateParticleSystem(Vector3 velocity)
    {
        // float.Epsilon is the smallest positive float, so any non-zero velocity passes.
        if (particleSystem != null && velocity.magnitude > float.Epsilon)
        {
            // Turns the particle system by the rotation that carries its current right axis onto
            // the velocity direction, so the effect trails along the motion.
            particleSystem.transform.Rotate(Quaternion.FromToRotation(particleSystem.transform.right, velocity).eulerAngles);
        }
        else if (powerShot)
            SetPowerShot(false);
    }

    /// <summary>
    /// Transfers possession: the old holder's reference is cleared before reparenting, because
    /// after SetParent transform.parent already points at the new player.
    /// </summary>
    public void SetPlayerParent(Transform player)
    {
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer p))
        {
            p.ball = null;
        }

        transform.SetParent(player);

        if (player.TryGetComponent<SoccerPlayer>(out SoccerPlayer p2))
        {
            p2.ball = this;
        }

        // The carried velocity is dropped so the ball does not keep drifting once it is held.
        rb.linearVelocity = Vector3.zero;
        
        if (powerShot)
            SetPowerShot(false);

        Debug.Log(player.gameObject.name + " has the ball!");
    }

    /// <summary>
    /// Unparents first so the impulse acts in world space; the impulse is speed * direction, so a
    /// non-unit direction also scales the kick.
    /// </summary>
    public void Shoot(Vector3 direction, float speed)
    {
        transform.SetParent(null);
        rb.AddForce(speed * direction, ForceMode.Impulse);
    }

    public void ShootToPoint(Vector3 initialPosition, Vector3 point)
    {
        transform.SetParent(null);
        // The kick strength is twice the distance: a point 5 units away gives an impulse of
        // magnitude 10, which changes the velocity by impulse / mass.
        float speed = 2 * (point - initialPosition).magnitude;
        Vector3 direction = (point - initialPosition).normalized;

        rb.AddForce(speed * direction, ForceMode.Impulse);
    }

    /// <summary>
    /// Swaps the trail gradient and shows and plays the particles; it expects both a TrailRenderer
    /// and the particle system to be present.
    /// </summary>
    public void SetPowerShot(bool active)
    {
        powerShot = active;
        trail.colorGradient = active ? powerColor : normalColor;

        particleSystem.gameObject.SetActive(active);
        if (active)
            particleSystem.Play();
    }

    public bool GetPowerShot()
    {
        return powerShot;
    }

    /// <summary>
    /// Frees the ball from any holder at once but moves it back only after the delay (6 s by
    /// default), so it can still roll or sit in the net meanwhile.
    /// </summary>
    public void ResetBall(float time = 6f)
    {
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer p))
        {
            p.ball = null;
        }

        transform.SetParent(null);

        StartCoroutine(ResetBallInTime(time));
    }

    IEnumerator ResetBallInTime(float time)
    {
        // WaitForSeconds runs on scaled time, so the delay stretches or pauses with
        // Time.timeScale.
        yield return new WaitForSeconds(time);
        
        transform.position = new Vector3(0, 0.35f, 0);
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        // isGoal is cleared only after the ball is back at the centre, so it cannot score again
        // from inside the net.
        isGoal = false;
    }

    /// <summary>
    /// The Stay callback is used so that a ball that enters the goal trigger before fully crossing
    /// still counts once it passes the line.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Goal") && !isGoal)
        {
            if (other.transform == MatchManager.Instance.Team1Goal)
            {
                // The ball must be more than 0.5 units past the goal's x: with Team1Goal at x =
                // -10 it must be below -10.5.
                if (transform.position.x < MatchManager.Instance.Team1Goal.position.x - 0.5f)
                {
                    MatchManager.Instance.Goal(true);
                    isGoal = true;
                }
            }
            else if (other.transform == MatchManager.Instance.Team2Goal)
            {
                // The mirror case: with Team2Goal at x = 10 the ball must be above 10.5.
                if (transform.position.x > MatchManager.Instance.Team2Goal.position.x + 0.5f)
                {
                    MatchManager.Instance.Goal(false);
                    isGoal = true;
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Contacts with players give no bounce sound and keep the power shot, so only walls, posts
        // and the like end it.
        if (!collision.gameObject.TryGetComponent<SoccerPlayer>(out _))
        {
            if (AudioManager.Instance != null)
                AudioManager.Instance.PlayAudioShot(bounceSFX);

            // Desactivar si se activa
            if (powerShot)
                SetPowerShot(false);
        }
    }
}
