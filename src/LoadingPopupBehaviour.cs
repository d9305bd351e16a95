using UnityEngine;

public class LoadingPopupBehaviour : MonoBehaviour {

    //Singleton instance
    private static LoadingPopupBehaviour mInstance;

    //PopUp parts
    [SerializeField]
    private LongLoadingPopupBehaviour longPopUp;

    [SerializeField]
    private ShortLoadingPopupBehaviour shortPopUp;

    //Is the popup shown ?
    private bool isShowing;

    /// <summary>
    /// Is the popup showing?
    /// </summary>
    public bool IsShowing {
        get { return this.isShowing; }
    }

    /// <summary>
    /// Singleton instance
    /// </summary>
    public static LoadingPopupBehaviour Instance {
        get { return mInstance; }
    }

    private void Awake() {
        if(mInstance == null) {
            mInstance = this;
            Hide();
        } else {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Show the popup in the middle of the screen
    /// </summary>
    /// <param name="isLong">If true, it will be a long load popup</param>
    /// <param name="onLoadFinish">Callback when the load actually finishes</param>
    public void Show(bool isLong = false, System.Action onLoadFinish = null) {
        
        //If we're not already in the process of showing the popup..
        if(!isShowing) {
			
            //Show a long popup
            if(isLong && !longPopUp.IsActive) {
                //If there's a short one, hide it
                if(shortPopUp.IsActive) {
                    shortPopUp.Hide();
                }
				
                isShowing = true;
                longPopUp.Show(onLoadFinish);
            	//Show a short popup
             } else if(!isLong && !shortPopUp.IsActive) {
				//If there's a long one, hide it
                if(longPopUp.IsActive) {
                    longPopUp.Hide();
                }
				
                isShowing = true;
                shortPopUp.Show();
            }
        }
    }

    ///Hide the popup when we're done loading
    public void Hide(bool inmediate = false) {
        //Depending of what type of popup is visible, hide it
        
		if(longPopUp.IsActive) {
		    //Should we hide it inmediatly?
			if(inmediate) {
                isShowing = false;
                longPopUp.HideInmediate();
			} else {
				isShowing = false;
				longPopUp.Hide();
			}
        }

        if(shortPopUp.IsActive) {
            isShowing = false;
            shortPopUp.Hide();
        }
    }
}
