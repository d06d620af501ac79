/*
 * Builds a drop shadow at Start from a child object that reuses this sprite with the given
 * material, widened slightly, offset, and drawn one sorting order lower.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Shadow : MonoBehaviour
{
    public Vector3 Offset = new Vector3(0.02f, -0.1f);
    public Material Material;
    GameObject _shadow;

    
    void Start()
    {
        _shadow = new GameObject("Shadow");
        _shadow.transform.parent = transform;
        _shadow.transform.localScale = new Vector3(1.05f,1f);
        _shadow.transform.localPosition = Offset;
        _shadow.transform.localRotation = Quaternion.identity;

        var sr = GetComponent<SpriteRenderer>();
        var shadow_sr = _shadow.AddComponent<SpriteRenderer>();
        shadow_sr.sprite = sr.sprite;
        shadow_sr.material = Material;
        shadow_sr.sortingLayerName = sr.sortingLayerName;
        // One order lower in the same sorting layer keeps the shadow drawn behind its source
        // sprite.
        shadow_sr.sortingOrder = sr.sortingOrder - 1;

        _shadow.transform.localPosition = Offset;
    }
}
