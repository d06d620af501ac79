/*
 * Swaps a powerup list entry between a collapsed and an expanded form, each a separate object
 * linked to the other through nextItem. A click hides this object, shows its counterpart and
 * adjusts the parent content's height. The shared Expanded PlayerPrefs flag lets a new expansion
 * first close the entry that is already open. Buying passes index and price on to
 * powerupItemsController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemDropdown : MonoBehaviour
{
    public bool isExpanding;
    public GameObject nextItem;

    public int index;
    public string title;
    public string description;
    public Sprite image;
    public int price;

    private RectTransform content;
    public PowerupItemsController powerupItemsController;
    // Start is called before the first frame update
    void Start()
    {
        setValues();
        content = transform.parent.GetComponent<RectTransform>();
    }


    public void OnClickItem()
    {
        if (!isExpanding)
        {
            // Finds the currently expanded entry by its ExpandItem tag and closes it before this
            // one expands.
            if (PlayerPrefs.GetInt("Expanded") == 1)
            {
                GameObject.FindGameObjectWithTag("ExpandItem").GetComponent<ItemDropdown>().Close();
            }
            PlayerPrefs.SetInt("Expanded", 1);
            // Content height grows from 800 to 900 while an entry is expanded and returns to 800
            // on collapse.
            content.sizeDelta = new Vector2(content.sizeDelta.x, 900);
        }
        else { 
            PlayerPrefs.SetInt("Expanded", 0);
            content.sizeDelta = new Vector2(content.sizeDelta.x, 800);
        }
        nextItem.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    private void setValues()
    {
        transform.GetChild(0).GetComponent<Image>().sprite = image;
        transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = title;

        // Display full description if the item is expanded
        if (isExpanding)
        {
            transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = description;
        }
        transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = price.ToString();
    }

    // Accessed from 'X' button on top right
    public void Close()
    {
        PlayerPrefs.SetInt("Expanded", 0);
        content.sizeDelta = new Vector2(content.sizeDelta.x, 800);
        nextItem.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    public void onBuy()
    {
        powerupItemsController.onBuyItem(index, price);
    }


}
