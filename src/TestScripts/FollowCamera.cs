using UnityEngine;
using UnityEngine.Rendering;

public class FollowCamera : MonoBehaviour
{
    [Range(0.1f, 1)] public float horizontalLimit;
    [Range(0.1f, 1)] public float verticalLimit;
    public Vector3 center;
    private Vector3 startPos;
    public Transform target;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        FollowTarget();
        Rotate();
    }

    void FollowTarget()
    {
        // Follows the parent when the target has one. target must be assigned.
        Vector3 targetPos = target.parent != null ? target.parent.position : target.position;
        // X and Z follow the target's offset from center, scaled by the limits, while Y stays
        // fixed. For example, a target x of 10 with limit 0.5 puts the camera at x 5. Only Z adds
        // startPos.
        transform.position = new Vector3(horizontalLimit * (targetPos - center).x,
        startPos.y, startPos.z + verticalLimit * (targetPos - center).z);
    }

    void Rotate()
    {

    }

    public void SetNewTarget(Transform newTarget)
    {
        target = newTarget;
    }
}
