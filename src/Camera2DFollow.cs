using UnityEngine;

/// <summary>
/// Stays still until StartFollowing; from then on it keeps the target where it was on screen at
/// that moment, catching up smoothly. The z position never changes.
/// </summary>
public class Camera2DFollow : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private float followSpeed = 5f;

    private bool isFollowing;
    private Vector3 offset;

    public void StartFollowing()
    {
        offset = transform.position - target.position;
        isFollowing = true;
    }

    private void LateUpdate()
    {
        if (!isFollowing)
        {
            return;
        }

        Vector3 goal = target.position + offset;
        goal.z = transform.position.z;
        transform.position = Vector3.Lerp(transform.position, goal, followSpeed * Time.deltaTime);
    }
}
