using UnityEngine;

public static class Util
{
	/// <summary>
	/// The vertical normalized position that puts the item's centre in the middle of the scroll
	/// view, clamped to the grid's ends: 1 is the top, 0 the bottom. The item is a child of the grid,
	/// whose top is at its origin, so the item's local y is minus its distance from the top.
	/// </summary>
	public static float CalculateVertNormPosMid(GameObject item, RectTransform scrollRectTrans, RectTransform gridRectTrans)
	{
		float viewHeight = scrollRectTrans.rect.height;
		float scrollable = gridRectTrans.rect.height - viewHeight;
		if (scrollable <= 0)
		{
			return 1f;
		}
		float top = -item.transform.localPosition.y - viewHeight / 2f;
		return Mathf.Clamp01(1f - top / scrollable);
	}

	/// <summary>
	/// How far the experience is from the level's points to the next level's, from 0 to 1; at the
	/// last level, 1.
	/// </summary>
	public static float CalculateXpProgress(int level, int xp)
	{
		int levelPoints = CacheBehaviour.Instance.GetLevelPoints(level);
		int nextLevelPoints = CacheBehaviour.Instance.GetLevelPoints(level + 1);
		if (nextLevelPoints <= levelPoints)
		{
			return 1f;
		}
		return (float)(xp - levelPoints) / (nextLevelPoints - levelPoints);
	}

	/// <summary>
	/// The experience points at which the account reaches its next level.
	/// </summary>
	public static int GetNextLevelProgress()
	{
		return CacheBehaviour.Instance.GetLevelPoints(Account.Instance.Level + 1);
	}
}
