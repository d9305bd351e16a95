using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FaderBehaviour : MonoBehaviour {

    //Serialized objects in Unity's inspector 
    #region serilaized info

    [SerializeField]
    private bool startFaded;

    [SerializeField]
    private Image texture;

    [SerializeField]
    private Color colorFaded;

    [SerializeField]
    private Color colorNotFaded;
    #endregion
	
    /// <summary>
    /// Unity's Start method
    /// </summary>
    private void Start() {
        if(startFaded) {
            texture.color = colorFaded;
        }
    }
	
    /// <summary>
    /// Coroutine that performs the fade in an out of the texture in a certain amount of time
    /// </summary>
    /// <param name="isFadingIn">If true, the texture changes towards colorNotFaded, otherwise towards colorFaded</param>
    /// <param name="duration">Duration of the fade</param>
    /// <param name="onDone">Optional callback when the coroutine ends</param>
    /// <returns>An IEnumerator so the coroutine can be yielded</returns>
    private IEnumerator Fade(bool isFadingIn, float duration, Action onDone = null) {
        //Elapsed time for this coroutine
        float elapsedTime = 0f;
        //If we are fading in the color of the image should change between colorFaded -> colorNotFaded
        while(elapsedTime < duration) {
            if(isFadingIn) {
                float time = elapsedTime / duration;
                texture.color = Color.Lerp(texture.color, colorNotFaded, time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            } else {
                //If we are fading out the color should change in the opposite way (colorNotFaded -> colorFaded)
                float time = elapsedTime / duration;
                texture.color = Color.Lerp(texture.color, colorFaded, time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        //If there was an onDone callback execute it when the coroutine ends
        if(onDone != null) onDone();
		
    }

	
	#region public methods
	
	
	
	/// <summary>
	/// Make the texture change its color progressively
	/// </summary>
	/// <param name="time">Duration of the effect</param>
	/// <param name="onDone">Optional callback when the coroutine ends</param>
    public void FadeIn(float time, Action onDone = null) {
        StartCoroutine(Fade(true, time, onDone));
    }
    
	/// <summary>
	/// Make the texture change its color progressively
	/// </summary>
	/// <param name="time">Duration of the effect</param>
	/// <param name="onDone">Optional callback when the coroutine ends</param>
	public void FadeOut(float time, Action onDone = null) {
        StartCoroutine(Fade(false, time, onDone));
    }
	
	#endregion

}
