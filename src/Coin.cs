/*
 * Slides a coin in from ten units left or right of where it was placed and removes it once it
 * falls below the view. Start keeps the placed position as the target and shifts the coin
 * sideways, FixedUpdate eases it back with SmoothDamp until it is within 0.01 units, and the coin
 * is destroyed when its y drops below the camera's y minus the player's deathCheckDiff.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    private Vector2 startPosition;
    private Vector2 targetPosition;
    private Vector2 velocity = Vector2.zero;
    private GameObject stack;

    private float randomFloat;
    private float deadCheckDiff;
    private float smoothTime = 0.1f;

    Player player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
        targetPosition = transform.position;
        // The integer Random.Range(0, 2) returns 0 or 1, so each side is equally likely.
        if (Random.Range(0, 2) == 0)
        {
            randomFloat = -10f;
        }
        else
        {
            randomFloat = 10f;
        }
        startPosition = new Vector2(targetPosition.x + randomFloat, targetPosition.y);
        transform.position = startPosition;
        // Read once here, so later changes to the player's value do not affect this coin.
        deadCheckDiff = player.deathCheckDiff;
    }

    void FixedUpdate()
    {
        
        if (Vector2.Distance(targetPosition, transform.position) > 0.01f)
        {
            MoveTargetPosition();
        }

        if (transform.position.y < Camera.main.transform.position.y - deadCheckDiff)
        {
            Destroy(gameObject);
        }
    }


    void MoveTargetPosition()
    {
        transform.position = Vector2.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
    }
}
