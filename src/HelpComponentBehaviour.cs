/*
 * Fills the help screen with the full version string and the account's name and id, and hides the
 * loading popup. Its public methods open the support or bug-report URLs, or leave for the credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpComponentBehaviour : MonoBehaviour
{
  [SerializeField] private string supportUrl;
  [SerializeField] private string reportUrl;

  [SerializeField] private Text version;
  [SerializeField] private Text userLabel;
  [SerializeField] private Text idLabel;

  void Start()
  {
    LoadingPopupBehaviour.Instance.Hide();
    Version = ConfigAsset.Instance.GetFullVersion();

    userLabel.text = Account.Instance.Name;
    idLabel.text = Account.Instance.Id;
  }

  /// <summary>
  /// This property can only be set, and setting it just writes the version label.
  /// </summary>
  private string Version
  {
    set
    {
      version.text = value;
    }
  }

  public void ShowReportBug()
  {
    Application.OpenURL(reportUrl);
  }

  public void ShowSupport()
  {
    Application.OpenURL(supportUrl);
  }

  public void GoToCredits()
  {
    // The config scene is hidden before switching to the credits scene.
    ConfigSceneBehaviour.Instance.Hide();
    ScenesManagerBehaviour.Instance.GoToCreditsScene();
  }
}
