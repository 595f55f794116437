/*
 * Moves clouds along this object's forward direction and recycles them once they pass a set
 * distance. The pool starts with one instance of each prefab. Start spreads spawnOnStart clouds
 * along the path so the sky is not empty. Update advances active clouds, returns finished ones to
 * the pool, and spawns new ones at a randomized interval. The pool grows with fresh prefab copies
 * when empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudsGenerator : MonoBehaviour
{
    [SerializeField] private Transform[] cloudsPrefabs;
    [SerializeField] private float zSpawnRange;
    [SerializeField] private float ySpawnRange;
    /// <summary>
    /// The squared distance a cloud travels from this object before it is recycled.
    /// </summary>
    [SerializeField] private float sqrMagnitude;
    [SerializeField] private float speed;

    [SerializeField] private float frequency;
    [SerializeField] private float randomness;

    [SerializeField] private int spawnOnStart;

    private List<Transform> unactiveClouds;
    private List<Transform> activeClouds;

    private float lastSpawnTime;

    private void Start()
    {
        unactiveClouds = new List<Transform>();
        activeClouds = new List<Transform>();

        for(int i = 0; i < cloudsPrefabs.Length; i++)
        {
            Transform instance = Instantiate(cloudsPrefabs[i]);
            instance.gameObject.SetActive(false);
            unactiveClouds.Add(instance);
        }

        // Example: sqrMagnitude 400 gives a path of 20, so 4 starting clouds are placed about 5
        // apart.
        float placeDistance = Mathf.Sqrt(sqrMagnitude) / spawnOnStart;

        for(int i = 0; i < spawnOnStart; i++)
        {
            Transform spawned = SpawnCloud();

            // Cloud i is pushed i steps forward, each step varying by ±10%.
            spawned.position += transform.forward * ((placeDistance + Random.Range(-placeDistance * 0.1f, placeDistance * 0.1f)) * i);
        }
    }

    private void Update()
    {
        for(int i = 0; i < activeClouds.Count; i++)
        {
            if((activeClouds[i].position - transform.position).sqrMagnitude < sqrMagnitude)
            {
                activeClouds[i].position += transform.forward * speed * Time.deltaTime;
            }
            else
            {
                unactiveClouds.Add(activeClouds[i]);
                // A recycled cloud goes back to the origin and stays active, so SpawnCloud only
                // activates clouds that are inactive.
                activeClouds[i].position = transform.position;
                activeClouds.RemoveAt(i);
            }
        }

        // The ±randomness term is rolled again every frame, so the spawn gap varies around
        // frequency.
        if (lastSpawnTime + frequency + Random.Range(-randomness, randomness) < Time.time)
        {
            lastSpawnTime = Time.time;

            SpawnCloud();
        }
    }

    private Transform SpawnCloud()
    {
        Transform instance = null;

        if (unactiveClouds.Count > 0)
        {
            int random = Random.Range(0, unactiveClouds.Count);
            instance = unactiveClouds[random];
            unactiveClouds.RemoveAt(random);

            if (!instance.gameObject.activeInHierarchy) instance.gameObject.SetActive(true);
        }
        else instance = Instantiate(cloudsPrefabs[Random.Range(0, cloudsPrefabs.Length)]);

        // New clouds start at this object's x, spread randomly in y and z.
        instance.position = new Vector3(transform.position.x, transform.position.y + Random.Range(-ySpawnRange, ySpawnRange), transform.position.z + Random.Range(-zSpawnRange, zSpawnRange));
        activeClouds.Add(instance);

        return instance;
    }
}
