// Stand-in for the trial/licence client: its server always refuses, so nobody is paid or a member.
using System.Collections;
using UnityEngine;

/// <summary>
/// The trial client. One per game, kept across scene loads. Every server request waits a short
/// round trip and ends refused: lastError says so, accStatus and the "FibT_acc" pref stay as
/// they were. TriLast shows the trial panels the scene gave it and unlocks nothing.
/// </summary>
public class SyranexTrial2 : MonoBehaviour
{
    /// <summary>The member perk the server assigns; None is the neutral default.</summary>
    public enum PremiumFunction
    {
        None,
        BlockBuy,
        HalfPrice
    }

    /// <summary>How the free part of the game is limited.</summary>
    public enum FreemiumType
    {
        TimePeriod,
        TrialLevelPart
    }

    public const string RefusalText = "The licence server refused the request.";

    private const string AccountPref = "FibT_acc";
    private const float RoundTripSeconds = 0.5f;

    public static SyranexTrial2 instance { get; private set; }

    /// <summary>The account panel (carries SyranexCenterPanelScript); TriLast shows it.</summary>
    public GameObject centerPanel;

    /// <summary>The buy panel (carries BuyPanelScript); TriLast shows it.</summary>
    public GameObject buyPanel;

    /// <summary>The trial UI's back button; BuyPanelScript shows it for owners only.</summary>
    public GameObject backButton;

    /// <summary>This game's trial model: the first levels are free (the level-2 wall in InGame).</summary>
    public FreemiumType freemiumType = FreemiumType.TrialLevelPart;

    /// <summary>The last server error; empty when there is none.</summary>
    public string lastError { get; private set; } = string.Empty;

    /// <summary>The account state as stored in "FibT_acc"; this client never makes it "OK".</summary>
    public string accStatus { get; private set; } = string.Empty;

    /// <summary>No server ever assigned a perk, so it stays None.</summary>
    public PremiumFunction premiumFunction
    {
        get { return PremiumFunction.None; }
    }

    private void Awake()
    {
        if (instance != null && !ReferenceEquals(instance, this))
        {
            // The client from an earlier load is still alive: keep that one.
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        string stored = PlayerPrefs.GetString(AccountPref, string.Empty);
        // "OK" comes only from the licence server, which never gave it, so a stored "OK" is not taken.
        accStatus = stored == "OK" ? string.Empty : stored;
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
    }

    public bool CheckIsPaid()
    {
        return false;
    }

    public bool CheckIsMember()
    {
        return false;
    }

    /// <summary>The client sees no end of the trial itself; the level wall belongs to the game.</summary>
    public bool IsTrialEnd()
    {
        return false;
    }

    /// <summary>Shows the trial panels. Both callers pass (false, false); the flags change nothing here.</summary>
    public void TriLast(bool flagA, bool flagB)
    {
        Debug.Log("SyranexTrial2: showing the trial panels.");
        if (centerPanel)
        {
            centerPanel.SetActive(true);
        }
        if (buyPanel)
        {
            buyPanel.SetActive(true);
        }
        if (!centerPanel && !buyPanel)
        {
            Debug.LogWarning("SyranexTrial2: no trial panels were given by the scene.");
        }
    }

    /// <summary>Destroys the client and its panels. Safe to call twice and with no client.</summary>
    public static void DestroySceneObjects()
    {
        SyranexTrial2 trial = instance;
        if (trial == null)
        {
            return;
        }
        instance = null;
        if (trial.centerPanel)
        {
            Destroy(trial.centerPanel);
        }
        if (trial.buyPanel)
        {
            Destroy(trial.buyPanel);
        }
        Destroy(trial.gameObject);
    }

    public IEnumerator _SendRegisterInfo(string email, string memberCode)
    {
        return Refused("register");
    }

    public IEnumerator CheckAccountActivation()
    {
        return Refused("account check");
    }

    public IEnumerator _Join(string code)
    {
        return Refused("member code");
    }

    public IEnumerator SendAndroidInApp(string purchaseJson)
    {
        return Refused("Android purchase");
    }

    public IEnumerator SendIOSInApp(string receipt)
    {
        return Refused("iOS purchase");
    }

    /// <summary>A server round trip that ends refused.</summary>
    private IEnumerator Refused(string request)
    {
        lastError = string.Empty;
        yield return new WaitForSeconds(RoundTripSeconds);
        lastError = RefusalText;
        Debug.Log("SyranexTrial2: " + request + " request refused by the licence server.");
    }
}
