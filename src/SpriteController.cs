/*
 * Applies the skin stored in PlayerPrefs to this object's SpriteRenderer. SpriteNumber picks the
 * index into spritesArray, and SpriteName picks a per-shape scale and tint. Start caches the
 * renderer and then runs changeSprite once; because changeSprite is public, it can be run again
 * after a new skin is stored.
 */
using UnityEngine;

/// <summary>
/// this one controls _everything_ that has to do with sprite
/// stating the sprite - assigning it to the sprite renderer instantiately
/// </summary>
public class SpriteController : MonoBehaviour
{

    private SpriteRenderer sr;

    public Sprite[] spritesArray;

    int numberChoose;
    string spriteName;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        changeSprite();

    }



    public void changeSprite()
    {
        //changing the scale for different shapes
        numberChoose = PlayerPrefs.GetInt("SpriteNumber");
        spriteName = PlayerPrefs.GetString("SpriteName");

        // Scale and tint are set before the sprite is swapped; a name matching no branch,
        // including an unset key, leaves both as they were.
        checkSpriteName();
        
        // SpriteNumber must be a valid index into spritesArray; an unset key reads as 0, so the
        // first element is used.
        sr.sprite = spritesArray[numberChoose];
    }


    void checkSpriteName()
    {
        //Donut, Face, Fruit, Pumpkin, Ball
        if (spriteName == "donut")
        {
            Donut();
        }
        else if (spriteName == "face")
        {
            Face();
        }
        else if(spriteName == "fruit")
        {
            Fruit();
        }
        else if (spriteName == "pumpkin")
        {
            Pumpkin();
        }
        else if (spriteName == "ball")
        {
            Ball();
        }
        else if (spriteName == "monster")
        {
            Monsters();
        }
        else if (spriteName == "default")
        {
            DefaultExec();
        }
    }

    //diffrenet methods for every type sprite shape - because of scale and scaling
    void Donut()
    {
        // Donut and Pumpkin share the 0.3 scale.
        gameObject.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void Face()
    {
        gameObject.transform.localScale = new Vector3(0.55f, 0.55f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void Fruit()
    {
        gameObject.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void Pumpkin()
    {
        gameObject.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void Ball()
    {
        gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    void Monsters()
    {
        gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
        gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }
    void DefaultExec()
    {
        gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
        // Only the default skin is tinted black; every other shape sets white, so switching away
        // from default clears the tint.
        gameObject.GetComponent<SpriteRenderer>().color = Color.black;
    }
}
