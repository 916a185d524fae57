/*
 * Keeps the camera five units above and behind its target, easing toward that spot every physics
 * step and always facing the target.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    // Inputs
    [SerializeField]
    private GameObject Target;

    private void Start()
    {
        Vector3 offset = new Vector3(0.0f, -5.0f, 5.0f);
        transform.position = Target.transform.position - offset;
        transform.LookAt(Target.transform);
    }

    private void FixedUpdate()
    {
        Vector3 offset = new Vector3(0.0f, -5.0f, 5.0f);
        Vector3 targetPosition = Target.transform.position;
        targetPosition -= Target.transform.forward * offset.z;
        targetPosition.y += 5.0f;
        // Each step covers a fifth of the remaining gap, so a 10-unit gap shrinks to 8.
        Vector3 direction = (targetPosition - transform.position) / 5.0f;
        targetPosition = transform.position + direction;
        transform.position = targetPosition;
        transform.LookAt(Target.transform);
    }
}
