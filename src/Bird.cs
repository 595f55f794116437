/*
 * Moves a bird along a path that zigzags up and down while it rolls from side to side, and tests
 * shots against a viewport-space box around it. Initialize must run first: it caches the starting
 * speeds, health and rotation, and detaches the particle systems so they outlive the bird. Each
 * frame, Update sways the roll, steers toward a periodically re-picked direction and, after a
 * non-lethal hit, ramps the speed back up. Respawn restores health and scales the speeds;
 * HandleShot applies damage and then either deactivates the bird or slows it and knocks it back.
 */
using UnityEngine;

public class Bird : MonoBehaviour {
	
	[SerializeField] protected int health = 100;
	[SerializeField] protected int killReward;
	[SerializeField] protected Vector2 birdSize = new Vector2(0.05f, 0.05f);
    public static Vector3 onHitRecoil = new Vector3(-0.05f, 0.05f, 0f);

    [SerializeField] protected float amplitude;
	[SerializeField] protected float waveSpeed;
	[SerializeField] protected float flighSpeed;
	[SerializeField] protected float wavesFrequency;
	[SerializeField] protected float wavesAmplitude;
	[SerializeField] protected float rotationSpeed;

	[SerializeField] protected ParticleSystem wound;
	[SerializeField] protected ParticleSystem woundBeforeDeath;
	[SerializeField] protected ParticleSystem death;

	public static Vector3 birdOriginViewportOffset = new Vector3(0f, -0.03f, 0f);
	
	protected float addedAcceleration;
	protected float startFlighSpeed;
	protected float startRotationSpeed;

	protected float flightSpeedAfterHit;
	protected float rotationSpeedAfterHit;

	protected float lastAngle;
	protected float currentAngle;
	protected float anglePercent;
	
	protected float zyRotationdOffset;
	
	protected int startHealth;

	protected bool accelerationAfterHit;

	protected Vector3 particlesPositionOffset;
	protected Vector3 particlesRotationOffset;

	protected Vector2 lastDir;
	protected Vector2 currentDir;
	protected Vector2 desiredDir;

	/// <summary>
	/// A value above 1 means no post-hit recovery is running, and dirPercent at 2 forces a
	/// direction pick on the first frame.
	/// </summary>
	protected float accelerationPercent = 2f;
	protected float dirPercent = 2f;

	protected Animator animator;

	public int KillReward { get { return killReward; } }

	public virtual void Initialize()
    {
		animator = GetComponent<Animator>();
		currentDir = transform.forward;
		lastAngle = transform.localEulerAngles.z;
		// Chosen so that the yaw computed in HandleAmplitude, half the roll plus this offset,
		// equals the original yaw at the start.
		zyRotationdOffset = transform.localEulerAngles.y - lastAngle / 2f;

		startFlighSpeed = flighSpeed;
		startRotationSpeed = rotationSpeed;

		// Detached so that the particles stay in world space and keep playing after the bird is
		// deactivated; the offsets below let them be placed back relative to the bird.
		wound.transform.SetParent(null);
		woundBeforeDeath.transform.SetParent(null);
		death.transform.SetParent(null);

		particlesPositionOffset = wound.transform.position - transform.position;
		particlesRotationOffset = wound.transform.eulerAngles - transform.eulerAngles;

		startHealth = health;
    }

    protected virtual void Update()
    {
        HandleAmplitude();
		HandlePosition();
		if(accelerationAfterHit)
			HandleAccelrationAfterHit();
    }

	protected void HandleAccelrationAfterHit()
	{
		if(accelerationPercent <= 1f)
        {
			// Ramps from the slowed speeds back to the respawn-scaled speeds over two seconds,
			// since the percent grows by 0.5 per second.
			flighSpeed = Mathf.Lerp(flightSpeedAfterHit, startFlighSpeed * addedAcceleration, accelerationPercent);
			rotationSpeed = Mathf.Lerp(rotationSpeedAfterHit, startRotationSpeed * addedAcceleration, accelerationPercent);
			accelerationPercent += 0.5f * Time.deltaTime;
		}
        else
        {
			accelerationAfterHit = false;
		}
	}

	protected void HandleAmplitude()
    {
		Vector3 currentRotation = transform.localEulerAngles;
		// When anglePercent passes 1 the roll target flips sign, so the bird sways between
		// +amplitude and -amplitude.
		if(anglePercent <= 1f)
        {
			currentAngle = Mathf.SmoothStep(lastAngle, amplitude, anglePercent);
			transform.localRotation = Quaternion.Euler(currentRotation.x, currentAngle / 2f + zyRotationdOffset, currentAngle);
			anglePercent += waveSpeed * Time.deltaTime;
		}
        else
        {
            lastAngle = currentAngle;
            anglePercent = 0f;
            amplitude *= -1;
		}

	}

	protected void HandlePosition()
    {
		// This frame's share of a full turn; it keeps its value after the reset below, so the
		// steering progress carries over.
		float currentMovementDeltaPercentage = rotationSpeed * Time.deltaTime;
		dirPercent += currentMovementDeltaPercentage;
		if(dirPercent > 1f)
        {
			CalculateMovement();
			dirPercent = currentMovementDeltaPercentage;
		}
		currentDir =  Vector2.Lerp(lastDir, desiredDir, dirPercent).normalized;
		Vector3 eulerAngles = transform.eulerAngles;		
		// Pitch follows the current direction measured against screen-left, which keeps the model
		// facing its heading.
		transform.eulerAngles =  new Vector3(-Vector2.SignedAngle(currentDir, -Vector2.right), eulerAngles.y, eulerAngles.z);
		Vector2 delta = currentDir * (Time.deltaTime * flighSpeed);
		transform.position += new Vector3(delta.x, delta.y, 0f);
	}

	protected void CalculateMovement()
    {
		dirPercent = 0f;
		lastDir = currentDir;
		// The sign flips on every pick, so desired directions alternate up and down. For example,
		// with wavesFrequency 1 and wavesAmplitude -0.5 after the flip, desiredDir is about (-1,
		// -0.5), each part jittered by up to 10%.
		wavesAmplitude = -wavesAmplitude;
		float xOffset = Random.Range(-wavesFrequency*0.1f, wavesFrequency*0.1f) + wavesFrequency;
		float yOffset = Random.Range(-wavesAmplitude*0.1f, wavesAmplitude*0.1f) + wavesAmplitude;
		Vector3 newPosition = transform.position - Vector3.right * xOffset + Vector3.up * yOffset;
		desiredDir = newPosition - transform.position;
	}

    #region external accessible part

    public void Respawn(float acceleration)
    {
		// Picks a fresh heading starting from the current direction.
		CalculateMovement();
		health = startHealth;
		// The argument is an extra fraction: 0.2 scales the speeds by 1.2, and the stored
		// addedAcceleration becomes the target for post-hit recovery.
		acceleration += 1f;
		flighSpeed = startFlighSpeed * acceleration;
		rotationSpeed = startRotationSpeed * acceleration;
		// Cancels any recovery left over from before the respawn.
		accelerationPercent = 2f;
		accelerationAfterHit = false;
		addedAcceleration = acceleration;
	}

	public void HandleShot(Vector2 shotPos, int damage, float speedDownPercent, out bool hit, out bool killed, out Vector2 viewportPos)
    {
		hit = killed = false;
		// Filled in even on a miss. The hit test is an open box of half-size birdSize: a bird at
		// viewport (0.5,0.5) with the offset and birdSize 0.05 is hit for x in (0.45,0.55) and y
		// in (0.42,0.52).
		viewportPos = Camera.main.WorldToViewportPoint(transform.position) + birdOriginViewportOffset;
		bool shot = viewportPos.x - birdSize.x < shotPos.x && viewportPos.x + birdSize.x > shotPos.x &&
           viewportPos.y - birdSize.y < shotPos.y && viewportPos.y + birdSize.y > shotPos.y;
		if(shot)
        {
			hit = true;
			health -= damage;
			if(health <= 0)
            {
				death.transform.position = woundBeforeDeath.transform.position = 
					transform.position + particlesPositionOffset;
				
				death.transform.eulerAngles = woundBeforeDeath.transform.eulerAngles = 
					transform.eulerAngles + particlesRotationOffset;
				
				woundBeforeDeath.Play();
				death.Play();
				gameObject.SetActive(false);
				killed = true;
			}
            else
            {
				// Damage is mapped onto 0..1 and averaged with the given speed factor. For
				// example, damage 40 with 0.6 gives 0.5, which halves both speeds before recovery,
				// and the recoil becomes (-0.02,0.02,0).
				float percentage = Mathf.InverseLerp(0, 100, damage);
				speedDownPercent = (speedDownPercent + percentage) / 2f;
				accelerationAfterHit = true;
				accelerationPercent = 0f;
				flightSpeedAfterHit = flighSpeed * speedDownPercent;
				rotationSpeedAfterHit = rotationSpeed * speedDownPercent;
				transform.position += onHitRecoil * percentage;
				wound.transform.position = transform.position + particlesPositionOffset;
				wound.transform.eulerAngles = transform.eulerAngles + particlesRotationOffset;
				wound.Play();
			}
		}
	}

    #endregion
}
