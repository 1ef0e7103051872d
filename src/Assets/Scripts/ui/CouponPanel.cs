/*
 * Lets the player redeem typed coupon codes: OnAcceptButtonClick matches the input against three
 * fixed codes, grants each reward once by writing PlayerPrefs directly and marking a per-code
 * flag, and shows a translated result. The panel is shown and hidden through its CanvasGroup, with
 * Escape or Cancel closing it.
 */
using UnityEngine;
using UnityEngine.UI;


public class CouponPanel : MonoBehaviour 
{
	public InputField inputField;
    public Text messageText;

    private CanvasGroup group;

    public bool isOpened;

    void Start()
    {
        isOpened = false;

        // group is only set here, so Update, OpenCouponPanel and CloseCouponPanel need Start to
        // have run.
        group = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        // Escape acts only while the panel is fully visible.
        if(Input.GetKeyDown(KeyCode.Escape) && group.alpha == 1.0f)
            CloseCouponPanel();
    }
        
    public void OpenCouponPanel()
    {
        isOpened = true;

        group.alpha = 1.0f;
        group.blocksRaycasts = true;
    }

    public void CloseCouponPanel()
    {
        isOpened = false;

        group.alpha = 0.0f;
        group.blocksRaycasts = false;
    }

    public void OnAcceptButtonClick()
    {
        var coupon = inputField.text;

        if(coupon.CompareTo("free miner drone") == 0)
        {
            // Each code has its own PlayerPrefs flag; 0 means not yet redeemed.
            if(PlayerPrefs.GetInt("CouponFreeMinerDrone",0) == 0)
            {
                var own = PlayerPrefs.GetInt("MinerDroneOwn",0);
                var level = PlayerPrefs.GetInt("MinerDroneLevel",1);

                // The drone is granted when not owned, or owned below level 10; it is then set to
                // level 30.
                if(own == 0 || (own == 1 && level < 10))
                {
                    PlayerPrefs.SetInt("MinerDroneOwn",1);
                    PlayerPrefs.SetInt("MinerDroneLevel",30);

                    messageText.text = DataManager.Instance.GetTranslation("CouponMinerDrone");

                    // Money is stored as a string and summed as a double, for example 2500 becomes
                    // 10002500.
                    var amount = PlayerPrefs.GetString("Money","0");
                    double amt = double.Parse(amount) + 10000000;

                    PlayerPrefs.SetString("Money",amt.ToString());

                    inputField.text = string.Empty;
                }

                // The flag is set whether or not the drone check passed, so the code counts as
                // used either way.
                PlayerPrefs.SetInt("CouponFreeMinerDrone",1);
            }
            else
            {
                messageText.text = DataManager.Instance.GetTranslation("CouponAlreadIssued");
            }
        }
        else if(coupon.CompareTo("election day") == 0)
        {
            if(PlayerPrefs.GetInt("CouponElectionDay",0) == 0)
            {
                PlayerPrefs.SetInt("CouponElectionDay",1);

                var amount = PlayerPrefs.GetInt("PlayerPotion",0) + 18;
                PlayerPrefs.SetInt("PlayerPotion",amount);
                PlayerPrefs.Save();

                messageText.text = DataManager.Instance.GetTranslation("CouponElectionDay");

                inputField.text = string.Empty;
            }
            else
            {
                messageText.text = DataManager.Instance.GetTranslation("CouponAlreadIssued");
            }
        }
        else if(coupon.CompareTo("no internet connection mode") == 0)
        {
            if(PlayerPrefs.GetInt("CouponNoInternetConnectionMode",0) == 0)
            {
                PlayerPrefs.SetInt("CouponNoInternetConnectionMode",1);

                var amount = PlayerPrefs.GetInt("Diamond",0) + 300;
                PlayerPrefs.SetInt("Diamond",amount);
                PlayerPrefs.Save();

                messageText.text = DataManager.Instance.GetTranslation("CouponNoInternetConnectionMode");

                inputField.text = string.Empty;
            }
            else
            {
                messageText.text = DataManager.Instance.GetTranslation("CouponAlreadIssued");
            }
        }        
        else
        {
            // Any other text, including an empty field, gets the wrong-code message.
            messageText.text = DataManager.Instance.GetTranslation("CouponNumberWrong");
        }

        // Saves all changes, including those of the drone branch, which has no Save of its own.
        PlayerPrefs.Save();
    }

    public void OnCancelButtonClick()
    {
        CloseCouponPanel();
    }
}
