/*
 * Renders one leaderboard row and remembers the player's last rank between sessions.
 * InstantiateNew builds a row from a Resources prefab under a given parent. Init writes every
 * field in a fixed order and compares the stored rank with the new one to show up or down arrows
 * on the player's row, then saves the new rank. Tapping any row other than the player's requests
 * that user and opens their profile popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingItemBehaviour : MonoBehaviour
{
    [SerializeField]
    private Text position;
    [SerializeField]
    private GameObject upPosition;
    [SerializeField]
    private GameObject downPosition;
    [SerializeField]
    private CrestVisualBehaviour visualCrest;
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text teamRate;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Text points;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image glowInterior;
    [SerializeField]
    private GameObject foregroundMiself;
    [SerializeField]
    private Sprite defaultAvatar;
    [SerializeField]
    private Image prizeImage;
    [SerializeField]
    private Text prizeQuantity;
    [SerializeField]
    private GameObject upCategory;
    [SerializeField]
    private GameObject downCategory;

    [SerializeField]
    private Color colorMiself = Color.green;
    [SerializeField]
    private Color colorEven = Color.white;
    [SerializeField]
    private Color colorOdd = Color.white;
    [SerializeField]
    private Color colorGlowMiself = Color.green;
    [SerializeField]
    private Color colorGlowEven = Color.white;
    [SerializeField]
    private Color colorGlowOdd = Color.white;

    /// <summary>
    /// PlayerPrefs key holding the player's rank from the last time their row was initialised.
    /// </summary>
    private const string POSITION_KEY = "dailyPosition";
    private bool mMyself;

    private int Position
    {
        set
        {
            // A rank of zero or below is shown as a dash.
            position.text = value <= 0 ? "-" : value.ToString();
        }
    }

    private string TeamName
    {
        set
        {
            userName.text = value;
        }
    }

    private int TeamRate
    {
        set
        {
            teamRate.text = value.ToString();
        }
    }

    private int Level
    {
        set
        {
            level.text = value.ToString();
        }
    }

    private int Points
    {
        set
        {
            points.text = value.ToString();
        }
    }

    private bool Even
    {
        set
        {
            if (value)
            {
                background.color = colorEven;
                glowInterior.color = colorGlowEven;
            }
            else
            {
                background.color = colorOdd;
                glowInterior.color = colorGlowOdd;
            }
        }
    }

    private bool Myself
    {
        get { return mMyself; }
        set
        {
            mMyself = value;
            // A false value leaves the stripe colours set by Even in place and only hides the
            // foreground highlight.
            if (value)
            {
                background.color = colorMiself;
                glowInterior.color = colorGlowMiself;
            }
            foregroundMiself.SetActive(value);
        }
    }

    private bool UpCategory
    {
        set
        {
            upCategory.SetActive(value);
        }
    }

    private bool DownCategory
    {
        set
        {
            downCategory.SetActive(value);
        }
    }

    private RankingPrize Prize
    {
        set
        {
            // Uses only the first packet: the type name of its value selects the sprite from the
            // resource cache, and its key becomes the shown quantity.
            Sprite prizeSprite = CacheBehaviour.Instance.resourcesDictionary.Dictionary[value.PacketList[0].Value.Type.ToString()];
            string quantity = value.PacketList[0].Key.ToString();
            prizeImage.enabled = true;
            prizeImage.sprite = prizeSprite;
            prizeQuantity.text = quantity;
        }
    }

    private string Id { get; set; }

    private void Awake()
    {
        // The prize icon stays hidden until a prize is assigned.
        prizeImage.enabled = false;
    }

    public static RankingItemBehaviour InstantiateNew(Transform parent)
    {
        RankingItemBehaviour rankingItem = null;
        // Returns null when the loaded prefab does not yield a GameObject. Otherwise the instance
        // is parented, then given zero local position and unit scale so the grid layout starts
        // from a neutral transform.
        GameObject gameObject = Instantiate(Resources.Load("RankingItem")) as GameObject;
        if (gameObject != null)
        {
            gameObject.transform.SetParent(parent);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            rankingItem = gameObject.GetComponent<RankingItemBehaviour>();
        }
        return rankingItem;
    }

    public void ShowUserPopup()
    {
        // The player's own row opens no popup.
        if (!mMyself)
        {
            BackendRequests.UserRequest(Id, OnUserRequestDone, true, false);
        }
    }

    public void Init(int position, string id, Crest crest, string teamName, int teamRate, int level, int points, bool even, bool myself, bool upCategory, bool downCategory, RankingPrize prize)
    {
        Id = id;
        visualCrest.DrawCrest(crest);
        TeamName = teamName;
        TeamRate = teamRate;
        Level = level;
        Points = points;
        Even = even;
        Prize = prize;
        // Must come after Even so the highlight colours overwrite the stripe colours on the
        // player's row.
        Myself = myself;
        // The previous rank is read before the current one is saved, because saving first would
        // make both values equal. For example, a stored 12 and a new rank of 9 shows the up arrow.
        int previousPosition = GetPreviousPosition();
        SetChangePosition(previousPosition, position);
        if (myself)
        {
            SaveCurrentPosition(position);
        }
        UpCategory = upCategory;
        DownCategory = downCategory;
        Position = position;
    }

    /// <summary>
    /// With no stored rank (the int.MaxValue sentinel), the arrows are left as they were. Otherwise
    /// up shows when the rank number fell and down when it rose, and both are hidden on every other
    /// row.
    /// </summary>
    private void SetChangePosition(int prevPosition, int currentPosition)
    {
        if (prevPosition != int.MaxValue)
        {
            upPosition.SetActive(Myself && prevPosition > currentPosition);
            downPosition.SetActive(Myself && prevPosition < currentPosition);
        }
    }

    private void OnUserRequestDone(bool success, object data)
    {
        if (success)
        {
            // The reply must contain a "user" dictionary, which becomes a UserOther shown in the
            // shared popup.
            Dictionary<string, object> returnValuesDictionary = data as Dictionary<string, object>;
            Dictionary<string, object> userDictionary = returnValuesDictionary["user"] as Dictionary<string, object>;
            UserOther user = new UserOther(userDictionary);
            UserPopupBehaviour.Instance.Show(user);
        }
        else
        {
            Dictionary<string, object> returnValuseDictinoary = data as Dictionary<string, object>;
            ErrorHandler.Instance.ServerError(0, returnValuseDictinoary);
        }
    }

    private int GetPreviousPosition()
    {
        int previousPosition = int.MaxValue;
        if (PlayerPrefs.HasKey(POSITION_KEY))
        {
            previousPosition = PlayerPrefs.GetInt(POSITION_KEY);
        }
        return previousPosition;
    }

    private void SaveCurrentPosition(int position)
    {
        PlayerPrefs.SetInt(POSITION_KEY, position);
    }
}
