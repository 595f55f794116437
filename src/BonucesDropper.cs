/*
 * Drops an ammo box and a life pickup from this object's height at random times. Each one drops
 * only when its timer has run out, the session or player needs it, and it is not already falling.
 * There is one instance of each, reused every time. Pickups that fall below the screen are hidden.
 * Crosshair shots are tested against the active pickups, and a hit fires a plain event plus a
 * verbose one carrying the pickup's viewport position.
 */
using System;
using UnityEngine;

public class BonucesDropper : Singleton<BonucesDropper>
{
    public event Action EventOnAddLives;
    public event Action EventOnHitAmmo;
    public event Action<Vector2> EventOnHitLiveVerbose;
    public event Action<Vector2> EventOnHitAmmoVerbose;

    [Header("Prefabs")]
    [SerializeField] private Bonuce ammoBoxPrefab;
    [SerializeField] private Bonuce livePrefab;

    [Header("Properties")]
    [SerializeField] private float dropLivesAfter = 10;
    [SerializeField] private float dropAmmoAfter = 15;

    [Header("Movement")]
    [SerializeField] private float fallSpeed;
    [SerializeField] private float angularSpeed;

    private Bonuce ammoBox, live;
    /// <summary>
    /// Holds both instances so Update can check them in one loop.
    /// </summary>
    private Bonuce[] allBunuces;

    private float dropNextLiveIn;
    private float dropNextAmmoIn;

    private Vector2 worldXBorders;

    private void Start()
    {
        ammoBox = Instantiate(ammoBoxPrefab);
        live = Instantiate(livePrefab);

        allBunuces = new Bonuce[2] { ammoBox, live };

        // Both timers get ±25% randomness, so the first drop is not at a fixed time.
        dropNextLiveIn = RecalculateNextDropTime(dropLivesAfter, 0.25f);
        dropNextAmmoIn = RecalculateNextDropTime(dropAmmoAfter, 0.25f);

        Camera main = Camera.main;

        float distance = (transform.position - main.transform.position).magnitude;

        // The horizontal drop range covers 5% to 95% of the camera's width, measured at this
        // object's distance from the camera.
        worldXBorders.x = main.ViewportToWorldPoint(new Vector3(0.05f, 0, distance)).x;
        worldXBorders.y = main.ViewportToWorldPoint(new Vector3(0.95f, 0, distance)).x;

        Singleton<Crosshair>.Instance.EventOnShot += HandleShot;
    }

    private void HandleShot(Vector2 shotPos)
    {
        // The ammo box is tried first, and the else means one shot collects at most one pickup.
        if (ammoBox.gameObject.activeInHierarchy && ammoBox.HandleShot(shotPos))
        {
            if(EventOnHitAmmo != null) EventOnHitAmmo();
            if(EventOnHitAmmoVerbose != null) EventOnHitAmmoVerbose(Camera.main.WorldToViewportPoint(ammoBox.transform.position));
        }
        else if (live.gameObject.activeInHierarchy && live.HandleShot(shotPos))
        {
            if(EventOnAddLives != null) EventOnAddLives();
            if(EventOnHitLiveVerbose != null) EventOnHitLiveVerbose(Camera.main.WorldToViewportPoint(live.transform.position));
        }
    }

    /// <summary>
    /// Example: dropAfter 10 and randomPercent 0.25 give a time 7.5 to 12.5 s from now.
    /// </summary>
    private float RecalculateNextDropTime(float dropAfter, float randomPercent)
    {
        float range = dropAfter * randomPercent;
        return Time.time + UnityEngine.Random.Range(dropAfter - range, dropAfter + range);
    }

    private void Update()
    {
        for (int i = 0; i < allBunuces.Length; i++)
        {
            if(allBunuces[i].gameObject.activeInHierarchy)
            {
                // A y viewport value below 0 means the pickup has fallen past the bottom edge.
                if (Camera.main.WorldToViewportPoint(allBunuces[i].transform.position).y < 0)
                {
                    allBunuces[i].gameObject.SetActive(false);
                }
            }
        }


        if (Time.time > dropNextLiveIn)
        {
            // The timer restarts even when nothing drops, so a skipped drop waits a full new
            // interval.
            if (Singleton<Session>.Instance.NeedLives() && !live.gameObject.activeInHierarchy)
            {
                DropBonuce(live);
            }

            dropNextLiveIn = RecalculateNextDropTime(dropLivesAfter, 0.25f);
        }

        if (Time.time > dropNextAmmoIn)
        {
            if (Singleton<Session>.Instance.Player.NeedAmmo() &&!ammoBox.gameObject.activeInHierarchy)
            {
                DropBonuce(ammoBox);
            }

            dropNextAmmoIn = RecalculateNextDropTime(dropAmmoAfter, 0.25f);
        }
    }

    /// <summary>
    /// Fall and spin speeds vary by ±10% around the serialized values. The rotation axis is a
    /// random vector.
    /// </summary>
    private void DropBonuce(Bonuce bonuce)
    {
        float sSpeed = fallSpeed * 0.1f;
        float axSpeed = angularSpeed * 0.1f;
        bonuce.Spawn(new Vector3(UnityEngine.Random.Range(worldXBorders.x, worldXBorders.y), transform.position.y, transform.position.z), 
                    new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)), 
                    UnityEngine.Random.Range(fallSpeed - sSpeed, fallSpeed + sSpeed), 
                    UnityEngine.Random.Range(angularSpeed - axSpeed, angularSpeed + axSpeed));
    }
}
