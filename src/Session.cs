/*
 * Runs one game session: counts lives and play time, and when lives reach zero slows time to a
 * stop while a fader fades in, then returns to the Menu scene. Awake adds a Player to the buyer's
 * object, and the Player getter calls Awake if it has not run. Starting lives are announced one
 * frame after Start, when other objects' Start methods have run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Session : Singleton<Session>
{
    [SerializeField]
    private Buyer buyer;
    private bool initialized = false;

    private float lastTimeScale;
    private float startGameTime;

    [Header("Gameplay")]
    [SerializeField]
    private int maxLives = 5;
    [SerializeField]
    private float slowDownSpeed = 0.5f;
    /// <summary>
    /// Starting above 1 keeps Update from touching Time.timeScale until StartGameOver resets it to
    /// 0.
    /// </summary>
    private float timeScalePercent = 2;

    private Player _player;
    internal Player Player
    {
        get
        {
            if (_player == null)
                Awake();
            return _player;
        }
        private set
        {
            _player = value;
        }
    }
    public int Lives { get; private set; }
    public MyTime PlayedTime
    {
        get
        {
            // Example: 125.7 seconds into the game gives 2 minutes and 5 seconds.
            float time = Time.time - startGameTime;
            int minutes = (int)(time / 60);
            int seconds = (int)(time - minutes * 60);

            return new MyTime(minutes, seconds);
        }
    }

    public event System.Action EventOnEndGame;
    public event System.Action<int> EventOnLivesChanged;
    protected override void Awake()
    {
        base.Awake();
        // base.Awake runs on every call; only the Player setup is guarded against a repeat.
        if (!initialized)
            initialized = true;
        else
            return;

        buyer.gameObject.AddComponent<Player>();
        // The component just added is fetched back to keep a reference to it.
        _player = buyer.GetComponent<Player>();
    }
    private void Start()
    {
        Lives = maxLives;
        startGameTime = Time.time;

        // A collected life pickup gives one life back.
        Singleton<BonucesDropper>.Instance.EventOnAddLives += () => Lives++;
        Singleton<BirdsController>.Instance.EventOnBirdEscaped += OnBirdEscaped;
        Singleton<Fader>.Instance.EventOnFadeInDone += OnEndGame;

        Singleton<StatisticManager>.Instance.OnStartGame();
        StartCoroutine(RaiseEventAfterStart());
    }
    private void OnEndGame()
    {
        if (EventOnEndGame != null)
            EventOnEndGame.Invoke();

        // Counts finished games in PlayerPrefs before leaving for the menu.
        int playedGames = PlayerPrefs.GetInt("PlayedGames", 0);
        PlayerPrefs.SetInt("PlayedGames", playedGames + 1);
        SceneManager.LoadScene("Menu");
    }
    private void OnBirdEscaped()
    {
        // The game-over check fires when lives reach 0, so with 5 lives the fifth escape ends the
        // game and later escapes do not start it again.
        Lives--;
        if (Lives == 0)
            StartGameOver();
    }
    private void StartGameOver()
    {
        // The current time scale is kept as the start of the slow-down.
        lastTimeScale = Time.timeScale;
        timeScalePercent = 0;
        Singleton<Fader>.Instance.FadeIn();
    }
    private IEnumerator RaiseEventAfterStart()
    {
        yield return null;
        if (EventOnLivesChanged != null)
            EventOnLivesChanged(Lives);
    }
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            Singleton<ExitView>.Instance.Show();

        if(timeScalePercent <= 1)
        {
            // Unscaled time drives the fade because scaled time is slowing down; with
            // slowDownSpeed 0.5, time scale reaches 0 after about 2 real seconds.
            Time.timeScale = Mathf.Lerp(lastTimeScale, 0, timeScalePercent);
            timeScalePercent += Time.unscaledDeltaTime * slowDownSpeed;
        }
    }
    public bool NeedLives()
    {
        // True only while lives are below the starting maximum.
        return Lives < maxLives;
    }
}
