/*
 * Falling, spinning bonus pickup. Spawn places and shows it, Update moves it down and turns it
 * about a random axis, and HandleShot tests a viewport-space hit. A hit plays its particles and
 * sound and hides the pickup.
 */
using UnityEngine;
public class Bonuce : MonoBehaviour
{
    [Header("Info")]
    [SerializeField] private Vector2 dimensions;

    [Header("Graphic")]
    [SerializeField] private ParticleSystem[] particles;

    [Header("Audio")]
    [SerializeField] private AudioClip onHitSound;

    private float angularSpeed;
    private float speed;

    private Vector3 axis;

    private void Start()
    {
        // Unity deactivates children along with their parent. Unparenting the particles lets them
        // keep playing after a hit hides the pickup.
        for (int i = 0; i < particles.Length; i++) particles[i].transform.SetParent(null);

        // Starts hidden until BonucesDropper calls Spawn.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        transform.position += Vector3.down * speed * Time.deltaTime;
        transform.rotation *= Quaternion.AngleAxis(angularSpeed * Time.deltaTime, axis);
    }

    public void Spawn(Vector3 position, Vector3 _rotationAxis, float _speed, float _angularSpeed)
    {
        transform.position = position;
        speed = _speed;
        axis = _rotationAxis;
        angularSpeed = _angularSpeed;
        gameObject.SetActive(true);
    }

    public bool HandleShot(Vector2 shotPos)
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);

        // The dimensions are half-widths in viewport units around the pickup's projected centre.
        // Only shots strictly inside that rectangle count.
        if(screenPos.x - dimensions.x < shotPos.x && screenPos.x + dimensions.x > shotPos.x && screenPos.y - dimensions.y < shotPos.y && screenPos.y + dimensions.y > shotPos.y)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].transform.position = transform.position;

                particles[i].Play();
            }

            gameObject.SetActive(false);

            Singleton<AudioGameManager>.Instance.PlayClip(onHitSound);

            return true;
        }
        return false;
    }
}
