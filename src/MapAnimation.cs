/*
 * Spins the windmill about its local Z axis by windmillSpeed degrees per second.
 */
using UnityEngine;

public class MapAnimation : MonoBehaviour
{
    [SerializeField] private Transform windmill;
    [SerializeField] private float windmillSpeed = 0.1f;

    private void Update()
    {
        windmill.localRotation *= Quaternion.Euler(0, 0, windmillSpeed * Time.deltaTime);
    }
}
