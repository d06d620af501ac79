using UnityEngine;

public class Stair : MonoBehaviour
{
    //Checking where it it is
    private Vector2 startPosition;
    private Vector2 targetPosition;

    private float smoothTime = 0.1f;
    private Vector2 velocity = Vector2.zero;

    private float randomFloat;
    public GameObject coin;
    public int coinGold;

    private float deadCheckDiff;

    private StairManager stairsManager;
    private Player player;
    private ScoreManager scoreGm;

    //Execute these code FIRST
    void Awake()
    {
        stairsManager = GameObject.Find("Stairs").GetComponent<StairManager>();
        player = GameObject.Find("Player").GetComponent<Player>();
        scoreGm = GameObject.Find("GameManager").GetComponent<ScoreManager>();

        //if the stair is small just let it fall faster
        if (gameObject.transform.localScale.x < 5f)
        {
            // Stairs narrower than 5 units use the manager's smoothing time instead of 0.1 s.
            smoothTime = stairsManager.smootTime;
        }

        deadCheckDiff = player.deathCheckDiff;
    }

    //Execute these code SECOND
    void Start()
    {
        //Randomly choose between left side or right side
        targetPosition = transform.position;

        if (Random.Range(0, 2) == 0)
        {
            randomFloat = -10f;
        }
        else
        {
            randomFloat = 10f;
        }

        //Assign the new position
        startPosition = new Vector3(targetPosition.x + randomFloat, targetPosition.y);


        transform.position = startPosition;

    }

    //Execute these code Last
    void FixedUpdate()
    {
        //check and moving the stair to his targeted position
        if (Vector2.Distance(targetPosition, transform.position) > 0.01f)
        {
            MoveTargetPosition();
        }

        //Checking if out o the camera - destory the stair add new stair
        if (transform.position.y < UnityEngine.Camera.main.transform.position.y - deadCheckDiff)
        {
            // Destroy takes effect after the current frame, so the scoring and replacement below
            // still run. One point is added per stair leaving view, except while JumpAway is set.
            Destroy(gameObject);
            if(PlayerPrefs.GetInt("JumpAway")==0){
                scoreGm.addScore(1);
            }
            
            stairsManager.MakeNewStairs();
        }
    }

    private void MoveTargetPosition()
    {
        transform.position = Vector2.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
    }






}
