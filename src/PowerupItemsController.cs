/*
 * Handles buying power-up items with gold kept in PlayerPrefs. A purchase checks the balance, logs
 * a Firebase spend event, subtracts the price, and raises the stored count chosen by index. It
 * then asks the GameManager's ScoreManager and the PowerUpSelector-tagged object to refresh their
 * displays. Either way it shows a short-lived success or failure message, unless an object tagged
 * noMoney already exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PowerupItemsController : MonoBehaviour
{
    /// <summary>
    /// Static, so it holds the GameManager found by the most recent Start of any instance;
    /// onBuyItem relies on Start having run first.
    /// </summary>
    private static GameObject gameManager;
    /// <summary>
    /// Template message object; its text and color are overwritten before each copy is made.
    /// </summary>
    public GameObject noFundsText;
    // Start is called before the first frame update
    void Start()
    {
        // Resets the Expanded flag to 0 every time this component starts.
        PlayerPrefs.SetInt("Expanded", 0);
        gameManager = GameObject.Find("GameManager");
    }

    public void onBuyItem(int index, int price)
    {
        // A price equal to the balance is allowed: with 50 gold and a price of 50, the balance
        // becomes 0.
        if(PlayerPrefs.GetInt("Gold") >= price)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency,
           new Firebase.Analytics.Parameter[]
            {
               new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency, price.ToString()),
            }
            );

            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")-price);
            // Index 1 and 2 add a jump power-up, 3 adds extra health; any other index changes no
            // count.
            switch(index)
            {
                case 1:
                    {
                        PlayerPrefs.SetInt("Jump1stCount", PlayerPrefs.GetInt("Jump1stCount") + 1);
                        break;
                    }
                case 2:
                    {
                        PlayerPrefs.SetInt("Jump2ndCount", PlayerPrefs.GetInt("Jump2ndCount") + 1);
                        break;
                    }
                case 3:
                    {
                        PlayerPrefs.SetInt("ExtraHealth", PlayerPrefs.GetInt("ExtraHealth") + 1);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            gameManager.GetComponent<ScoreManager>().updateCoin();
            // Refreshes the selector's button visibility and count labels so the new count shows
            // at once.
            GameObject.FindGameObjectWithTag("PowerUpSelector").GetComponent<PowerUpSelector>().CheckPowerUpCounts();
            //추가 성공 메시지
            if (GameObject.FindGameObjectWithTag("noMoney") == null)
            {
                noFundsText.GetComponent<TextMeshProUGUI>().text = "PURCHASE SUCESSFUL!";
                noFundsText.GetComponent<TextMeshProUGUI>().color = Color.green;
                // The copy is parented to this object's parent and destroyed after 1 second.
                Destroy(Instantiate(noFundsText, this.gameObject.transform.parent), 1f); //임시 메시지 생성
            }

        }
        else
        {
            // Same guard as the success path: no message is spawned while an object tagged noMoney
            // exists, and the balance stays unchanged.
            if (GameObject.FindGameObjectWithTag("noMoney") == null) 
            {
                noFundsText.GetComponent<TextMeshProUGUI>().text = "NOT ENOUGH GOLD!";
                noFundsText.GetComponent<TextMeshProUGUI>().color = Color.red;
                Destroy(Instantiate(noFundsText, this.gameObject.transform.parent), 1f); //임시 메시지 생성
            }
        }
    }
}
