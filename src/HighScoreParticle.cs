/*
 * Spawns sparks above the camera while this object is active: after 1.5 real seconds, then every
 * 1.5 seconds, it creates a batch at random positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighScoreParticle : MonoBehaviour
{
    private float x;
    private float y;
    public GameObject[] sparkArray;
    private int spawnCount;

    
    // Start is called before the first frame update
    void Start()
    {
        x = 0;
        y = Camera.main.transform.localPosition.y + 2;
        StartCoroutine(InstantiateSparks());
    }



    IEnumerator InstantiateSparks()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        while (gameObject.activeSelf)
        {
            // Integer Random.Range excludes the max, so each batch has 1 to 5 sparks and draws
            // only from the first two sparkArray entries.
            spawnCount = Random.Range(1, 6);
            for(int i = 0; i < spawnCount; i++)
            {
                Instantiate(sparkArray[Random.Range(0, 2)], new Vector2(Random.Range(-4f, 4f), y + Random.Range(0f, 2f)), Quaternion.identity);
            }
            yield return new WaitForSecondsRealtime(1.5f);
        }
    }



}
