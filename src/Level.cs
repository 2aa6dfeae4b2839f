/*
 * Draws one level button on the map. SetLevel reads the stored value for its level number and
 * shows the number with filled and empty stars, or a lock sprite with a disabled button. Sprites
 * come from Map_Manager.
 */
using UnityEngine;
using UnityEngine.UI;
public class Level : MonoBehaviour
{

    public Image star1;
    public Image star2;
    public Image star3;

    public Image star1Empty;
    public Image star2Empty;
    public Image star3Empty;
    public int LevelNumber;

    void Start()
    {
       
    }

    /// <summary>
    /// Font size shrinks as the digits grow: 120 for one digit, 115 for two and 110 for three.
    /// Numbers from 1000 up keep the current size.
    /// </summary>
    public void SetLevel(int number)
    {
        LevelNumber = number;
        if (number < 10)
        {
            GetComponentInChildren<Text>().fontSize = 120;
        }
        else
            if (number < 100)
        {
            GetComponentInChildren<Text>().fontSize = 115;
        }
        else
            if (number < 1000)
        {
            GetComponentInChildren<Text>().fontSize = 110;
        }

        // 0 means locked. Otherwise 4 shows three filled stars, 3 shows two, 2 shows one and 1
        // shows only empty stars. Other values set the sprites but leave which stars are shown
        // unchanged.
        int countStar = PlayerPrefs.GetInt(LevelNumber.ToString());
        if (countStar != 0)
        {
            GetComponent<Image>().sprite = Map_Manager.Instance.levelUnlock;
            GetComponentInChildren<Text>().text = LevelNumber.ToString();

            star1.sprite = Map_Manager.Instance.star;
            star1Empty.sprite = Map_Manager.Instance.starempty;

            star2.sprite = Map_Manager.Instance.star;
            star2Empty.sprite = Map_Manager.Instance.starempty;

            star3.sprite = Map_Manager.Instance.star;
            star3Empty.sprite = Map_Manager.Instance.starempty;



            if (countStar == 4)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);

                star1Empty.gameObject.SetActive(false);
                star2Empty.gameObject.SetActive(false);
                star3Empty.gameObject.SetActive(false);
            }
            else
                if (countStar == 3)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);

                star1Empty.gameObject.SetActive(false);
                star2Empty.gameObject.SetActive(false);
                star3Empty.gameObject.SetActive(true);
            }
            else
                if (countStar == 2)
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);

                star1Empty.gameObject.SetActive(false);
                star2Empty.gameObject.SetActive(true);
                star3Empty.gameObject.SetActive(true);
            }
            else if (countStar == 1)
            {
                star1Empty.gameObject.SetActive(true);
                star2Empty.gameObject.SetActive(true);
                star3Empty.gameObject.SetActive(true);

                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);

            }
        }
        else
        {
            // The number and all stars are hidden. SetLevel never sets the Button's enabled back
            // to true.
            GetComponent<Image>().sprite = Map_Manager.Instance.lockLevel;
            GetComponentInChildren<Text>().text = string.Empty;

            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
 
            star1Empty.gameObject.SetActive(false);
            star2Empty.gameObject.SetActive(false);
            star3Empty.gameObject.SetActive(false);
            GetComponent<Button>().enabled = false;
            }

    }
    /// <summary>
    /// Only swaps the sprite; stars, text and the button stay as they are.
    /// </summary>
    public void LockLevel(Sprite lockSprite)
    {
        GetComponent<Image>().sprite = lockSprite;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
