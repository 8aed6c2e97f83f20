/*
 * Switches the account panel between seven sub-panels and runs the register, activation and
 * member-code flows against the SyranexTrial2 object found in the scene. On Awake it stores itself
 * in the static Instance and picks the first panel from the stored account status. Each flow shows
 * the wait panel, waits for a SyranexTrial2 coroutine, then reads lastError, accStatus or the
 * member check to choose the signed, activate or error panel. A confirmed account or an accepted
 * code destroys scene objects and loads scene index 1.
 */
using UnityEngine;
using System.Collections;

//Syranex central control script
public class SyranexCenterPanelScript : MonoBehaviour {
	public static SyranexCenterPanelScript Instance;

	//Panel types
	public enum ShowType {
		register,
		activate,
		needInternet,
		wait,
		signed,
		error,
		resend
	}

	ShowType showType;
	//Panels
	public GameObject registerPanel;
	public GameObject activatePanel;
	public GameObject needInternetPanel;
	public GameObject waitPanel;
	public GameObject errorPanel;
	public GameObject signedPanel;
	public GameObject resendEmailPanel;

	//React on enabling
	public event System.Action OnSetEnabled = delegate { };
	//React on disabling
	public event System.Action OnSetDisabled = delegate { };

	//Fields
	public UnityEngine.UI.InputField emailInput;
	public UnityEngine.UI.InputField passwordInput;
	public UnityEngine.UI.InputField memberCodeInput;
	public UnityEngine.UI.Text errorText;

	/// <summary>
	/// Last value passed to ChangeType; it is recorded but not read in this class.
	/// </summary>
	ShowType cShowType;

	//See by SyranexTrial2
	SyranexTrial2 ft;
	/// <summary>
	/// Guards Init so the SyranexTrial2 lookup runs once, even though Awake and CheckAccStatus both
	/// call Init.
	/// </summary>
	bool initialized = false;

	//check acc status and choose page
	void CheckAccStatus()
	{
		Init ();
		HideAll ();
		// "OK" shows the signed panel and "unconfirmed" the activate panel; any other value,
		// including the empty default for a missing key, shows the register panel.
		string accStatus = PlayerPrefs.GetString ("FibT_acc", string.Empty);
		if (accStatus == "OK") {
			ChangeType(ShowType.signed);
		} else if (accStatus == "unconfirmed") {
			ChangeType(ShowType.activate);
		} else {
			ChangeType(ShowType.register);
		}
	}

	//Report activity
	void OnEnable()
	{
		Debug.Log ("SyranexCenterPanelScript enabled");
		OnSetEnabled ();
	}

	void OnDisable()
	{
		Debug.Log ("SyranexCenterPanelScript disabled");
		OnSetDisabled ();
	}
	
	void HideAll()
	{
		registerPanel.SetActive (false);
		activatePanel.SetActive (false);
		needInternetPanel.SetActive (false);
		waitPanel.SetActive (false);
		signedPanel.SetActive (false);
		errorPanel.SetActive (false);
		resendEmailPanel.SetActive (false);
	}

	/// <summary>
	/// Every ShowType value has its own branch, and each branch hides all panels before showing
	/// one, so exactly one panel is visible afterwards.
	/// </summary>
	public void ChangeType (ShowType newShowType) {
		cShowType = newShowType;
		if (newShowType == ShowType.needInternet) {
			HideAll();
			needInternetPanel.SetActive(true);
		}
		if (newShowType == ShowType.activate) {
			HideAll ();
			activatePanel.SetActive(true);
		}
		if (newShowType == ShowType.wait) {
			HideAll ();
			waitPanel.SetActive(true);
		}
		if (newShowType == ShowType.error) {
			HideAll ();
			errorPanel.SetActive(true);
		}
		if (newShowType == ShowType.register) {
			HideAll ();
			registerPanel.SetActive(true);
		}
		if (newShowType == ShowType.signed) {
			HideAll ();
			signedPanel.SetActive(true);
		}
		if (newShowType == ShowType.resend)
		{
			HideAll();
			resendEmailPanel.SetActive(true);
		}
	}

	void Init() {
		if (this.initialized)
			return;
		this.ft = (SyranexTrial2)GameObject.FindObjectOfType(typeof(SyranexTrial2));
		this.initialized = true;
	}

	void Awake()
	{
		// Instance points at this component; if another copy runs Awake later, it overwrites the
		// reference.
		Instance = this.gameObject.GetComponent<SyranexCenterPanelScript>();
		Init ();
		CheckAccStatus ();
	}
	
	// Use this for initialization
	void Start () {
	}

	public void SendRegisterInfo() {
		bool email_ok = true;
		{
			string[] parts = emailInput.text.Split(new char[]{'@'});
			if (parts.Length != 2) {
				email_ok = false;
			}
			else {
				string[] parts2 = parts[1].Split(new char[]{'.'});
				if(parts2.Length < 2) {
					email_ok = false;
				}
			}
		}

		if (!email_ok) {
			this.errorText.text = Localization.Instance.GetString("SyranexTrial","Check please e-mail writting, it seems to be wrong.");
			ChangeType(ShowType.error);
		} else {
			// Only the address is sent; the member code argument is always empty on this path.
			StartCoroutine (_SendRegisterInfo (emailInput.text, string.Empty));
		}
	}

	IEnumerator _SendRegisterInfo(string email, string memberCode) {
		ChangeType (ShowType.wait);

		// Waiting for the end of the frame lets the wait panel be drawn before the request
		// coroutine starts.
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(ft._SendRegisterInfo (email, memberCode));

		// A non-empty lastError takes priority over the account status. With no error, OK signs in
		// and reloads scene index 1, unconfirmed asks for activation, and any other status shows
		// the error panel.
		if (ft.lastError != string.Empty) {
				this.errorText.text = ft.lastError;
				ChangeType(ShowType.error);
		} else  {
			if(ft.accStatus=="unconfirmed") {
				ChangeType(ShowType.activate);
			}
			else if (ft.accStatus=="OK") {
				ChangeType(ShowType.signed);
				SyranexTrial2.DestroySceneObjects();
				ExampleProject.FlowController.DestroyScene();
				Application.LoadLevel(1);
			}
			else {
				errorText.text = ft.lastError;
				ChangeType(ShowType.error);
			}
		}
	}

	public void CheckActivation() {
		StartCoroutine (_CheckActivation ());
	}

	IEnumerator _CheckActivation()
	{
		ChangeType (ShowType.wait);
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine (ft.CheckAccountActivation());
		// Errors from the activation check are shown with an ERROR: prefix and end the coroutine;
		// otherwise only OK counts as activated.
		if (this.ft.lastError!=string.Empty) {
			this.errorText.text = "ERROR: " + this.ft.lastError;
			ChangeType (ShowType.error);
			yield break;
		} 
		if (this.ft.accStatus == "OK") {
				ChangeType (ShowType.signed);
		} else if (this.ft.accStatus == "unconfirmed") {
			errorText.text = Localization.Instance.GetString ("SyranexTrial","Sorry, account is unconfirmed yet. Please, follow the link, we sent you on e-mail");
			ChangeType (ShowType.error);
		}
		else {
			errorText.text = Localization.Instance.GetString ("SyranexTrial","Unknown error");
			ChangeType (ShowType.error);
		}
	}

	public void TryAgain()
	{
		// Re-reads the stored status, so the user returns to whichever panel it selects.
		CheckAccStatus ();
	}

	public void InternetRetry()
	{
		Debug.Log ("InternetRetry");
		SyranexTrial2.DestroySceneObjects();
		ExampleProject.FlowController.DestroyScene();
		Application.LoadLevel (1);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SendSyranexCode(string code) {
		// Only the length is checked: XXXX-XXXX-XXXX is 14 characters (three groups of four plus
		// two dashes). Any other length shows the error panel without sending a request.
		if (code.Length != 14) {
				errorText.text = Localization.Instance.GetString("SyranexTrial","Invalide code. Please enter 14 symbols, like XXXX-XXXX-XXXX.");
				ChangeType(ShowType.error);
				return;
		}
		StartCoroutine (_SendSyranexCode (code));
	}

	public IEnumerator _SendSyranexCode(string code) {
		ChangeType (ShowType.wait);
		// The wait panel stays up for 3 s before the join request starts. Success is then judged
		// by SyranexTrial2's member check, not by a result from the join coroutine.
		yield return new WaitForSeconds (3f);
		yield return StartCoroutine (ft._Join (code));
		if (!ft.CheckIsMember ()) {
			errorText.text = Localization.Instance.GetString("SyranexTrial","Invalid Syranex Code, please try again");
			ChangeType(ShowType.error);
			yield break;
		}
		ChangeType(ShowType.signed);
		SyranexTrial2.DestroySceneObjects();
		ExampleProject.FlowController.DestroyScene();
		Application.LoadLevel (1);
	}

	public void ResendEmail()
	{
		ChangeType(ShowType.resend);
	}
}
