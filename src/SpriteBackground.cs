using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteBackground : MonoBehaviour
{
    //making the background size so it fits the whole screen
    //makeing it complianet with different screen sizes

    void Awake()
    {
        FitToBackground();

    }

    public void FitToBackground()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();

        //view height from camera
        float verticalSize = Camera.main.orthographicSize * 2f;
        Vector2 ScreenSize = new Vector2(Camera.main.aspect * verticalSize, verticalSize);

        Vector2 BackgroundSize = sr.sprite.bounds.size;

        Vector2 NewScaler = new Vector2(1f, 1);
        // Uniform scale from height alone. Example: orthographicSize 5 gives a view 10 units tall;
        // a sprite 20 units tall is scaled by 0.5. Width may overflow or fall short depending on
        // the aspect ratio.
        NewScaler *= ScreenSize.y / BackgroundSize.y;

        // z = 100 keeps the background behind the rest of the scene.
        transform.localPosition = new Vector3(0, 0, 100);
        transform.localScale = NewScaler;

    }
}
