using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class Item : MonoBehaviour
{

    public int indexNum;
    public string spriteName;
    public int price;
    public Sprite image;
    public GameObject buyPanel;
    public TextMeshProUGUI priceText;

    public GameObject lockImage;
    public GameObject coinImage;
    public GameObject itemImage;
    public GameObject selectedImage;

    ScoreManager scoreManager;
    ShopController shopController;


    private void Start()
    {
        scoreManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ScoreManager>();
        priceText.text = price.ToString();

        // Do not change image if the item is the default camera character
        if (indexNum != 0)
        {
            itemImage.GetComponent<Image>().sprite = image;
        }

        // Open item if player already bought item, else close it
       
        if (PlayerPrefs.GetInt(indexNum.ToString() + "item") == 1)
        {
            Sold();
        }
        else
        {
            NotSold();
        }
    }

    public void NotSold()
    {
        // A locked item shows its own image at the item slot's position and scale, placed over it.
        lockImage.GetComponent<Image>().sprite = image;
        lockImage.transform.localPosition = itemImage.transform.localPosition;
        lockImage.transform.localScale = itemImage.transform.localScale;
        lockImage.GetComponent<RectTransform>().anchoredPosition = itemImage.GetComponent<RectTransform>().anchoredPosition;
    }


    public void Sold()
    {
        priceText.gameObject.SetActive(false);
        lockImage.SetActive(false);
        coinImage.SetActive(false);
        itemImage.SetActive(true);
    }


    // Buy the item if player has enough coins, else call for NoFunds()
    public void Sell()
    {

        if (PlayerPrefs.GetInt("Gold") >= price)
        {
            // Coins are deducted before the item is marked owned, and the check uses >=, so an
            // exact balance can buy.
            PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold") - price);
            PlayerPrefs.SetInt(indexNum.ToString() + "item", 1);
            Sold();
            scoreManager.updateCoin();
            buyPanel.SetActive(false);
        }
        else
        {
            
            buyPanel.SetActive(false);
            // shopController is assigned only in OpenBuyPanel, so Sell depends on OpenBuyPanel
            // having run first.
            shopController.NoFunds();
        }
    }


    // If user clicks on item, select it if the player owns it, else open buypanel
    public void OpenBuyPanel()
    {
     
        if (PlayerPrefs.GetInt(indexNum.ToString() + "item") == 1)
        { 
            // Selecting an owned item only stores it; Update on every item then moves the selected
            // marker.
            PlayerPrefs.SetInt("SpriteNumber", indexNum);
            PlayerPrefs.SetString("SpriteName", spriteName);
        }

        // If player doesn't own, open up shop controller
        else{
            shopController = GameObject.FindGameObjectWithTag("shopController").GetComponent<ShopController>();
            buyPanel.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = price.ToString();
            buyPanel.transform.GetChild(1).GetComponent<Image>().sprite = image;
            buyPanel.transform.GetChild(1).localScale = new Vector2(1, 1);
            buyPanel.SetActive(true);
            // The shop controller keeps this item as the one the buy panel is about to buy.
            shopController.AssignBuyItem(gameObject);
        }
    }


    private void Update()
    {
        // Show selected if item is selected
        if (PlayerPrefs.GetInt("SpriteNumber") == indexNum)
        {
            selectedImage.SetActive(true);
        }
        else
        {
            selectedImage.SetActive(false);
        }
    }
    
}
