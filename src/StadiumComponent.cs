/*
 * Holds one stadium's card and shows whether it is locked by tinting the image and toggling the
 * lock icon. Its parameterless OnBeginDrag and OnDrag only re-raise events, so a listener can
 * forward the drags elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StadiumComponent : MonoBehaviour
{
	#region attributes

	[SerializeField]
	private Image stadiumImage;
	[SerializeField]
	private GameObject lockIcon;

	private bool locked;
	private StadiumCard myStadiumInfo;

	#endregion

	#region events

	public event Action<StadiumCard> OnStadiumClick;
	public event Action OnElementBeginDrag;
	public event Action OnElementDrag;

	#endregion

	#region public methods

	public void SetInfo(StadiumCard info)
	{
		this.myStadiumInfo = info;
	}

	public void UnlockStadium()
	{
		// White leaves the sprite's own colours unchanged.
		this.stadiumImage.color = Color.white;
		this.locked = false;
		this.lockIcon.SetActive(false);
	}

	public void LockStadium(Color lockColor)
	{
		this.stadiumImage.color = lockColor;
		this.locked = true;
		this.lockIcon.SetActive(true);
	}

	#endregion

	public void OnBeginDrag()
	{
		if(this.OnElementBeginDrag != null)
		{
			this.OnElementBeginDrag();
		}
	}

    public void OnDrag()
    {
        if (this.OnElementDrag != null)
        {
            this.OnElementDrag();
        }
    }
}
