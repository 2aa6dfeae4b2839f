/*
 * Handles the shop. Buy maps a price string to a UnityIAP gold pack. The fireball, paddle and
 * limit handlers each switch a PlayerPrefs boost flag: switching on takes gold and shows the
 * button's first child as a mark, and switching off refunds the gold. When gold is short, the
 * store panel opens instead. GameManager reads and clears these flags when a level starts.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    [SerializeField] private GameObject _IapStore;

    /// <summary>
    /// A copy loaded at Start and kept in step by UpdateGold. The buy checks read PlayerPrefs
    /// "Gold" directly.
    /// </summary>
    int _gold;
    void Start()
    {
        _gold = PlayerPrefs.GetInt("Gold");
    }

    public void OpenCloseIAP()
    {
        if (_IapStore.active)
            _IapStore.gameObject.SetActive(false);
        else _IapStore.gameObject.SetActive(true);
    }



    /// <summary>
    /// A string not listed here does nothing.
    /// </summary>
    public void Buy(string price)
    {
        switch (price)
        {
            case "12":
                UnityIAP.Instance.Buy12Gold();
                break;
            case "35":
                UnityIAP.Instance.Buy35Gold();
                break;
            case "80":
                UnityIAP.Instance.Buy80Gold();
                break;
            case "200":
                UnityIAP.Instance.Buy200Gold();
                break;
            case "600":
                UnityIAP.Instance.Buy600Gold();
                break;
        }
    }
 

    /// <summary>
    /// Costs 6 gold. For example, 10 gold becomes 4, and switching off refunds it back to 10.
    /// </summary>
    public void BuyFireball(GameObject btn)
    {
        if (PlayerPrefs.GetInt("Fireball") == 0)
        { if (PlayerPrefs.GetInt("Gold") >= 6)
            { if(SoundManager.Instance != null){
                SoundManager.Instance.PlayBuyBoost();
               }
              btn.transform.GetChild(0).gameObject.SetActive(true);
            PlayerPrefs.SetInt("Fireball", 1);
            UpdateGold(-6); 
            print("Ball buy");
            }
            else
             {
            _IapStore.SetActive(true);
             }
           
        }
        else
        {
            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Fireball", 0);
            UpdateGold(6);
        }
    }

    /// <summary>
    /// Same switch as the fireball boost, at 3 gold.
    /// </summary>
    public void BuyPaddle(GameObject btn)
    {
        if (PlayerPrefs.GetInt("Paddle") == 0)
        {
             if (PlayerPrefs.GetInt("Gold") >= 3)
             {
                 if(SoundManager.Instance != null){
                SoundManager.Instance.PlayBuyBoost();
               }
                btn.transform.GetChild(0).gameObject.SetActive(true);
            PlayerPrefs.SetInt("Paddle", 1);
             UpdateGold(-3);
             }else
             {
            _IapStore.SetActive(true);
             }
        }
        else
        {
            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Paddle", 0);
             UpdateGold(3);
        }
    }
    public void BuyLimits(GameObject btn)
    {
        if (PlayerPrefs.GetInt("Limit") == 0)
        {
             if (PlayerPrefs.GetInt("Gold") >= 6)
             {
                 if(SoundManager.Instance != null){
                SoundManager.Instance.PlayBuyBoost();
               }
             btn.transform.GetChild(0).gameObject.SetActive(true);
            PlayerPrefs.SetInt("Limit", 1);
            UpdateGold(-6);
             }else
             {
            _IapStore.SetActive(true);
             }
        }
        else
        {
            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Limit", 0);
            UpdateGold(6);
        }
    }

    /// <summary>
    /// sum is negative for a charge. There is no lower bound here, so callers check the balance
    /// before charging.
    /// </summary>
    public void UpdateGold(int sum)
    {
       PlayerPrefs.SetInt("Gold",PlayerPrefs.GetInt("Gold")+sum);
       _gold +=sum;
    }
}
