using UnityEngine;

public class RepositionBlurBehaviour : MonoBehaviour {

    #region serialized info

    [SerializeField]
    private RectTransform bgRectTrans;

    [SerializeField]
    private RectTransform blurRectTrans;

    #endregion

    private void Awake() {
        if(blurRectTrans == null) {
            blurRectTrans = GetComponent<RectTransform>();
            if(blurRectTrans == null) {
                throw new System.NullReferenceException("blurBackground");
            }
        }
    }
	
    /// <summary>
    /// Unity's Update method
    /// </summary>
	private void Update () {
	    //Replace the position of the blur so it matches with the background
        blurRectTrans.position = bgRectTrans.position;
	}
}
