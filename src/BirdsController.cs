/*
 * Runs the bird wave: spawn timing, bird speed and the mix of simple and advanced birds all get
 * harder over time. Two BirdsHolder pools hold the birds. Each frame the pools hide birds that
 * have flown off screen, and the controller may spawn a new one. Crosshair shots are checked
 * against simple birds first and go to advanced birds only if no simple bird was hit. Pool events
 * are passed on through this singleton's own events, and kill rewards are raised by the current
 * weapon's bonus.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BirdsController : Singleton<BirdsController>
{
    public event Action EventOnBirdHit;
    public event Action EventOnBirdKill, EventOnBirdEscaped;

    public event Action<Vector2, int> EventOnDetailedBirdKill;

    [SerializeField] private Bird simpleBirdPrefab;
    [SerializeField] private Bird advancedBirdPrefab;

    [SerializeField] private float spawnRange;

    [SerializeField] private float diffucultSpeed;
    [SerializeField] private float startSpawnAfter;
    [SerializeField] private float minSpawnAfter;

    /// <summary>
    /// Difficulty from 0 to 1, worked out from how far spawnAfter has moved from startSpawnAfter
    /// toward minSpawnAfter.
    /// </summary>
    private float difficult;
    /// <summary>
    /// Starts at 0, so the first bird spawns on the first Update.
    /// </summary>
    private float nextSpawnTime;
    private float spawnAfter;

    private BirdsHolder simpleBirds, advancedBirds;

    private void Start()
    {
        simpleBirds = new BirdsHolder(simpleBirdPrefab, 5);
        advancedBirds = new BirdsHolder(advancedBirdPrefab, 5);

        simpleBirds.EventOnBirdHit += OnBirdHit;
        advancedBirds.EventOnBirdHit += OnBirdHit;

        simpleBirds.EventOnBirdKill += OnBirdKill;
        advancedBirds.EventOnBirdKill += OnBirdKill;

        simpleBirds.EventOnBirdEscaped += OnBirdEscaped;
        advancedBirds.EventOnBirdEscaped += OnBirdEscaped;

        spawnAfter = startSpawnAfter;

        // Start subscribes to the Crosshair singleton, so that instance must exist by this point.
        Singleton<Crosshair>.Instance.EventOnShot += HandleShot;
    }

    private void OnBirdHit()
    {
        if(EventOnBirdHit != null) EventOnBirdHit();
    }
    private void OnBirdEscaped()
    {
        if(EventOnBirdEscaped != null) EventOnBirdEscaped();
    }
    private void OnBirdKill(Vector2 viewportPos, int killReward)
    {
        if(EventOnBirdKill != null) EventOnBirdKill();
        // Example: a bird worth 10 and a weapon killReward of 5 send 15 through the detailed
        // event.
        if(EventOnDetailedBirdKill != null) EventOnDetailedBirdKill(viewportPos, killReward + Singleton<Session>.Instance.Player.Weapon.killReward);
    }

    private void Update()
    {
        simpleBirds.Update();
        advancedBirds.Update();

        if (difficult < 1)
        {
            // The interval shrinks linearly. With start 3 s, min 1 s and diffucultSpeed 60, it
            // loses 2/60 s each second and reaches the minimum after about 60 s. It can go
            // slightly below the minimum on the last frame before difficult reaches 1.
            spawnAfter -= (startSpawnAfter - minSpawnAfter) / diffucultSpeed * Time.deltaTime;
        }

        // InverseLerp clamps to 0..1. With the numbers above, spawnAfter 2 s gives difficult 0.5.
        difficult = Mathf.InverseLerp(startSpawnAfter, minSpawnAfter, spawnAfter);

        if(nextSpawnTime < Time.time)
        {
            // The next spawn time varies by ±20%: a 2 s interval gives 1.6 to 2.4 s.
            nextSpawnTime = Time.time + spawnAfter + UnityEngine.Random.Range(-spawnAfter * 0.2f, spawnAfter * 0.2f);

            Vector3 position = transform.position + Vector3.up * UnityEngine.Random.Range(-spawnRange, spawnRange);
            // At difficult 0.5 the speed is 2 × 0.25..0.5, so 0.5 to 1. Near zero difficulty the
            // result is clamped to 0.
            float speed = 2 * UnityEngine.Random.Range(difficult * 0.5f, difficult);
            if(speed < 0.05f)
            {
                speed = 0;
            }

            // The advanced-bird chance grows from 25% at difficult 0 to 75% at difficult 1.
            if ((UnityEngine.Random.value + difficult * 0.5f) > 0.75f)
            {
                advancedBirds.Spawn(position, speed);
            }
            else
            {
                simpleBirds.Spawn(position, speed);
            }
            
        }
    }

    private void HandleShot(Vector2 pos)
    {
        // The speed-down value passed to the hit bird is 70% to 100% of the current difficulty.
        float speedDown = UnityEngine.Random.Range(difficult * 0.7f, difficult);

        // A shot affects at most one bird: advanced birds are tried only when no simple bird
        // reported a hit or kill.
        if (!simpleBirds.HandleShot(pos, speedDown, Singleton<Session>.Instance.Player.Weapon.damage))
        {
            advancedBirds.HandleShot(pos, speedDown, Singleton<Session>.Instance.Player.Weapon.damage);
        }
    }
}


/// <summary>
/// Pool of one bird prefab. activeBirds are flying, and unactiveBirds are hidden and waiting for
/// reuse. It reports hits, kills and escapes through events.
/// </summary>
public class BirdsHolder
{
    public event Action<Vector2, int> EventOnBirdKill;
    public event Action EventOnBirdHit, EventOnBirdEscaped;

    private List<Bird> activeBirds;
    private List<Bird> unactiveBirds;
    private Bird prefab;

    public BirdsHolder(Bird prefab, int startSpawn)
    {
        activeBirds = new List<Bird>();
        unactiveBirds = new List<Bird>();
        this.prefab = prefab;

        for(int i = 0; i < startSpawn; i++)
        {
            Bird instance = UnityEngine.Object.Instantiate(prefab);
            instance.Initialize();
            instance.gameObject.SetActive(false);
            unactiveBirds.Add(instance);
        }
    }

    /// <summary>
    /// A hidden bird is reused first. When none is left, a new one is made and initialized, so the
    /// pool grows as needed.
    /// </summary>
    public Bird GetActiveBird()
    {
        if (unactiveBirds.Count > 0)
        {
            Bird b = unactiveBirds[0];
            unactiveBirds.RemoveAt(0);
            activeBirds.Add(b);
            b.gameObject.SetActive(true);
            return b;
        }

        Bird bird = UnityEngine.Object.Instantiate(prefab);
        bird.Initialize();
        activeBirds.Add(bird);
        return bird;
    }

    public void Update()
    {
        Camera main = Camera.main;

        for (int i = 0; i < activeBirds.Count; i++)
        {
            // A bird counts as escaped once it passes 10% beyond the right edge of the main
            // camera's viewport.
            if(main.WorldToViewportPoint(activeBirds[i].transform.position).x > 1.1f)
            {
                unactiveBirds.Add(activeBirds[i]);
                activeBirds[i].gameObject.SetActive(false);
                activeBirds.RemoveAt(i);

                if(EventOnBirdEscaped != null) EventOnBirdEscaped();
            }
        }
    }

    public void Spawn(Vector3 position, float acceleration)
    {
        Bird bird = GetActiveBird();
        bird.transform.position = position;
        // The value called acceleration here is the speed picked by BirdsController.
        bird.Respawn(acceleration);
    }

    public bool HandleShot(Vector2 crosshairPos, float speedDownPercent, int damage)
    {
        for(int i = 0; i < activeBirds.Count; i++)
        {
            // Each bird checks the shot itself and reports whether anything was hit, whether it
            // died and where it is on screen.
            activeBirds[i].HandleShot(crosshairPos, damage, speedDownPercent, out bool shotSomething, out bool killed, out Vector2 birdViewportPos);

            if (killed)
            {
                unactiveBirds.Add(activeBirds[i]);
                activeBirds.RemoveAt(i);

                // The killed bird is now the last entry of unactiveBirds, so its reward is read
                // from there.
                if (EventOnBirdKill != null) EventOnBirdKill(birdViewportPos, unactiveBirds[unactiveBirds.Count - 1].KillReward);

                // The first bird that reports a kill or hit ends the search, so later birds in the
                // list are not checked.
                return true;
            }

            if (shotSomething)
            {
                if(EventOnBirdHit != null)EventOnBirdHit();
                return true;
            } 
        }

        return false;
    }
}
