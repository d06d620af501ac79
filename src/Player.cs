using UnityEngine;

public class Player : MonoBehaviour
{
    //set by GameManager and BeforeGameOver for the second chance
    public bool isSecondChance;
    public bool firstDeath;
    public bool alreadyDead;
    public GameObject deadEffectObject;

    public GameObject deadEffect;
    //the margin below the camera at which things are gone, Stair and Coin use it too
    public float deathCheckDiff = 6f;

    public float speed = 2f;
    public float jumpSpeed = 10f;
    public float gravity = 25f;

    //stairs flown by the two jump boosts and the seconds the flight takes
    public int firstJumpBoost = 25;
    public int secondJumpBoost = 50;
    public int boostTime = 3;

    private GameManager gameManager;
    private ScoreManager scoreManager;
    private StairManager stairManager;

    private Transform ground;
    private float direction = 1f;
    private float verticalSpeed;
    private float flyTime;
    private bool started;
    private bool pressed;
    private bool gameOver;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        scoreManager = gameManager.GetComponent<ScoreManager>();
        stairManager = GameObject.Find("Stairs").GetComponent<StairManager>();
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("SoundOn") == 1)
        {
            PlaySound();
        }
    }

    void Update()
    {
        //tryEx keeps Playable at 1 while the play area is pressed, act once on each new press
        bool isPressed = PlayerPrefs.GetInt("Playable") == 1;
        if (isPressed && !pressed && !alreadyDead)
        {
            Touch();
        }
        pressed = isPressed;

        //dead with the second chance used up: the countdown ran out or this is the second fall
        if (alreadyDead && firstDeath && !gameOver)
        {
            gameOver = true;
            scoreManager.hsUpdater();
            gameManager.GameOver();
        }
    }

    void Touch()
    {
        if (!started)
        {
            started = true;
            PlayerPrefs.SetInt("PlayCount", PlayerPrefs.GetInt("PlayCount") + 1);
            gameManager.GameStart();
            UseJumpBoost();
        }
        else if (isSecondChance)
        {
            isSecondChance = false;
            ground = null;
            verticalSpeed = 0;
            gameManager.secondChanceStart();
        }
        else if (ground != null)
        {
            ground = null;
            verticalSpeed = jumpSpeed;
        }
    }

    //a boost selected in PowerUpSelector is used up at the start: the player flies up that many stairs
    void UseJumpBoost()
    {
        int stairs = 0;
        if (PlayerPrefs.GetInt("Jump1st") == 1 && PlayerPrefs.GetInt("Jump1stCount") > 0)
        {
            PlayerPrefs.SetInt("Jump1stCount", PlayerPrefs.GetInt("Jump1stCount") - 1);
            stairs = firstJumpBoost;
        }
        else if (PlayerPrefs.GetInt("Jump2nd") == 1 && PlayerPrefs.GetInt("Jump2ndCount") > 0)
        {
            PlayerPrefs.SetInt("Jump2ndCount", PlayerPrefs.GetInt("Jump2ndCount") - 1);
            stairs = secondJumpBoost;
        }
        PlayerPrefs.SetInt("Jump1st", 0);
        PlayerPrefs.SetInt("Jump2nd", 0);

        if (stairs > 0)
        {
            //passing stairs add nothing while flying, JumpScoreUpdater adds them all at its end
            PlayerPrefs.SetInt("JumpAway", 1);
            scoreManager.JumpScoreUpdater(stairs);
            gameManager.timer(boostTime, "good");
            flyTime = boostTime;
            verticalSpeed = stairs * stairManager.stepHeight / boostTime;
        }
    }

    void FixedUpdate()
    {
        if (!started || alreadyDead || isSecondChance)
        {
            return;
        }

        Vector3 position = transform.position;
        if (flyTime > 0)
        {
            flyTime -= Time.deltaTime;
            transform.position = position + new Vector3(0, verticalSpeed * Time.deltaTime);
            if (flyTime <= 0)
            {
                verticalSpeed = 0;
            }
            return;
        }

        //run sideways and turn back at the screen's edges
        Vector2 half = StairManager.HalfSize(transform);
        float x = position.x + direction * speed * Time.deltaTime;
        if (Mathf.Abs(x) > Camera.main.orthographicSize * Camera.main.aspect - half.x)
        {
            direction = -direction;
            x = position.x;
        }

        //running off a stair's end drops it
        if (ground != null && !IsOver(ground, x))
        {
            ground = null;
        }

        float y = position.y;
        if (ground == null)
        {
            verticalSpeed -= gravity * Time.deltaTime;
            y += verticalSpeed * Time.deltaTime;
            if (verticalSpeed <= 0)
            {
                y = Land(position.y - half.y, y - half.y, x, y);
            }
        }
        transform.position = new Vector3(x, y);

        if (y < Camera.main.transform.position.y - deathCheckDiff)
        {
            Die();
        }
    }

    //lands on a stair whose top the feet cross while over it, and takes its coin
    float Land(float feetBefore, float feetAfter, float x, float y)
    {
        for (int i = 0; i < stairManager.transform.childCount; i++)
        {
            Transform stair = stairManager.transform.GetChild(i);
            float top = stair.position.y + StairManager.HalfSize(stair).y;
            if (feetBefore >= top - 0.01f && feetAfter <= top && IsOver(stair, x))
            {
                ground = stair;
                verticalSpeed = 0;

                Stair landed = stair.GetComponent<Stair>();
                if (landed.coin)
                {
                    scoreManager.addGold(landed.coinGold);
                    Destroy(landed.coin);
                }
                return y + top - feetAfter;
            }
        }
        return y;
    }

    bool IsOver(Transform stair, float x)
    {
        return Mathf.Abs(x - stair.position.x) <= StairManager.HalfSize(stair).x;
    }

    void Die()
    {
        alreadyDead = true;
        deadEffectObject = Instantiate(deadEffect, transform.position, Quaternion.identity);

        if (PlayerPrefs.GetInt("Vibration") == 1)
        {
            Handheld.Vibrate();
        }

        //the first fall opens the second chance panel
        if (!firstDeath)
        {
            gameManager.GameOverWatchAd();
        }
    }

    //ends a jump boost early
    public void StopPowerUps()
    {
        flyTime = 0;
        verticalSpeed = 0;
        scoreManager.JumpScoreUpdaterDisable();
    }

    public void PlaySound()
    {
        GetComponent<AudioSource>().Play();
    }

    public void StopSound()
    {
        GetComponent<AudioSource>().Stop();
    }
}
