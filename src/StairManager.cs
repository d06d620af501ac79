using UnityEngine;

public class StairManager : MonoBehaviour
{
    //the two stairs to copy, a wide one and a small one (scale.x under 5)
    public GameObject wideStair;
    public GameObject smallStair;

    //slide time of the small stairs, see Stair
    public float smootTime = 0.2f;

    public float stepHeight = 1.5f;
    public int stairCount = 10;

    //where the new base stair goes after a continue, from the camera
    public float baseOffset = -3f;

    //about one stair in coinChance gets a coin, coinHeight above it
    public int coinChance = 3;
    public float coinHeight = 0.5f;

    private Transform player;
    private float basePosition;
    private float highest;

    void Start()
    {
        //the base stair goes right under the player
        player = GameObject.Find("Player").transform;
        MakeStairs(player.position.y - StandHeight());
    }

    //one more stair a step above the highest, called whenever one drops below the camera
    public void MakeNewStairs()
    {
        GameObject stair = Random.Range(0, 2) == 0 ? wideStair : smallStair;
        float edge = Camera.main.orthographicSize * Camera.main.aspect - HalfSize(stair.transform).x;

        highest += stepHeight;
        MakeStair(stair, Random.Range(-edge, edge), Random.Range(0, coinChance) == 0);
    }

    //for a continue: new stairs around the camera
    public void DestroyAllStairsAndMakeNew()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Stair stair = transform.GetChild(i).GetComponent<Stair>();
            Destroy(stair.coin);
            Destroy(stair.gameObject);
        }
        MakeStairs(Camera.main.transform.position.y + baseOffset);
    }

    //the height at which the player stands on the base stair
    public float playerPos()
    {
        return basePosition + StandHeight();
    }

    //half the width and height of a sprite as it is scaled
    public static Vector2 HalfSize(Transform sprite)
    {
        Vector3 size = sprite.GetComponent<SpriteRenderer>().sprite.bounds.size;
        return new Vector2(size.x * sprite.localScale.x, size.y * sprite.localScale.y) / 2;
    }

    private float StandHeight()
    {
        return HalfSize(wideStair.transform).y + HalfSize(player).y;
    }

    private void MakeStairs(float baseHeight)
    {
        basePosition = baseHeight;
        highest = baseHeight;
        MakeStair(wideStair, 0, false);

        for (int i = 1; i < stairCount; i++)
        {
            MakeNewStairs();
        }
    }

    private void MakeStair(GameObject prefab, float x, bool withCoin)
    {
        GameObject stair = Instantiate(prefab, new Vector3(x, highest), Quaternion.identity);
        stair.transform.parent = transform;

        Stair newStair = stair.GetComponent<Stair>();
        newStair.coin = withCoin ? Instantiate(newStair.coin, new Vector3(x, highest + coinHeight), Quaternion.identity) : null;
    }
}
