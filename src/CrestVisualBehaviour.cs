/*
 * Draws a Crest onto six UI Image components, loading each part's texture from the crests asset
 * bundle and tinting it with the part's Color. DrawCrest first hides every image through Init and
 * then sets each part, so any part that is not set ends up hidden. Frame, filling and pattern are
 * always shown, while head, foot and icon are shown only when their part has a sprite name. The
 * Change and Toggle methods edit single images directly, without the bundle, for edits after a
 * crest is drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrestVisualBehaviour : MonoBehaviour {

	[SerializeField]
	Image frame;

	[SerializeField]
	Image filling;

	[SerializeField]
	Image	pattern;

	[SerializeField]
	Image	head;

	[SerializeField]
	Image	foot;

	[SerializeField]
	Image icon;

	public void DrawCrest(Crest crest){

		// Disables every image first, so a crest drawn after one that had a head, foot or icon
		// does not keep those old optional parts visible.
		Init ();

		SetFrame 	(crest.Frame.Sprite, 	crest.Frame.Color);
		SetFilling 	(crest.Filling.Sprite, 	crest.Filling.Color);
		SetPattern 	(crest.Pattern.Sprite, 	crest.Pattern.Color);
		SetHead 	(crest.Head.Sprite, 	crest.Head.Color);
		SetFoot		(crest.Foot.Sprite, 	crest.Foot.Color);
		SetIcon		(crest.Icon.Sprite, 	crest.Icon.Color);
	}

	/// <summary>
	/// A null or empty sprite name hides the icon and leaves its old sprite and color in place.
	/// Otherwise the texture becomes a new Sprite covering the whole texture, with its pivot at the
	/// bottom-left corner (Vector2.zero).
	/// </summary>
	public void SetIcon(string sprite, Color color){
		if (!string.IsNullOrEmpty (sprite)) {
			ToggleIcon (true);

			Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
				AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
			icon.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
				Vector2.zero);

			icon.color = color;
		} else {
			ToggleIcon (false);
		}
	}

	/// <summary>
	/// Same rule as SetIcon, applied to the foot image.
	/// </summary>
	public void SetFoot(string sprite, Color color){
		if (!string.IsNullOrEmpty (sprite)) {
			ToggleFoot (true);

			Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
				AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
			foot.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
				Vector2.zero);

			foot.color = color;
		} else {
			ToggleFoot (false);
		}
	}

	public void SetHead(string sprite, Color color){
		if (!string.IsNullOrEmpty (sprite)) {
			ToggleHead (true);

			Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
				AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
			head.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
				Vector2.zero);

			head.color = color;
		} else {
			ToggleHead (false);
		}
	}
	/// <summary>
	/// Pattern has no empty case: the image is enabled and a texture is fetched for whatever name
	/// is given.
	/// </summary>
	public void SetPattern(string sprite, Color color){
		pattern.enabled = true;

		Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
			AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
		pattern.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
			Vector2.zero);

		pattern.color = color;
	}
	public void SetFilling(string sprite, Color color){
		filling.enabled = true;

		Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
			AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
		filling.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
			Vector2.zero);

		filling.color = color;

	}
	public void SetFrame(string sprite, Color color){
		frame.enabled = true;

		Texture2D spriteTexture = AssetManagerGD.Instance.GetAssetFromBundle (
			AssetManagerGD.Instance.crestsBundle, sprite) as Texture2D;
		frame.sprite = Sprite.Create (spriteTexture, new Rect (0, 0, spriteTexture.width, spriteTexture.height), 
			Vector2.zero);

		frame.color = color;
	}
	
	/// <summary>
	/// Swaps all three sprites at once without changing their colors or their enabled state.
	/// </summary>
	public void ChangeFrameFillingAndPatternSprite(Sprite newFilling, Sprite newPattern, Sprite newFrame){
		filling.sprite = newFilling;
		pattern.sprite = newPattern;
		frame.sprite = newFrame;
	}
	
	/// <summary>
	/// Enables the head before assigning, since Init or SetHead may have hidden it.
	/// </summary>
	public void ChangeHeadSprite(Sprite sprite){
		ToggleHead (true);
		head.sprite = sprite;
	}
	
	public void ChangeFootSprite(Sprite sprite){
		ToggleFoot (true);
		foot.sprite = sprite;
	}

	public void ChangeIconSprite(Sprite sprite){
		ToggleIcon (true);
		icon.sprite = sprite;
	}
	
	/// <summary>
	/// Only the filling is tinted; the frame keeps its own color.
	/// </summary>
	public void ChangeFrameFillingColor(Color color){
		filling.color = color;
	}

	public void ChangePatternColor(Color color){
		pattern.color = color;
	}

	public void ChangeHeadColor(Color color){
		head.color = color;
	}
	
	public void ChangeFootColor(Color color){
		foot.color = color;
	}

	public void ChangeIconColor(Color color){
		icon.color = color;
	}

	public void ToggleHead(bool toggle){
		head.enabled = toggle;
	}

	public void ToggleFoot(bool toggle){
		foot.enabled = toggle;
	}

	public void ToggleIcon(bool toggle){
		icon.enabled = toggle;
	}

	void Init(){
		filling.enabled 	= false;
		frame.enabled 		= false;
		pattern.enabled 	= false;
		ToggleHead 			(false);
		ToggleFoot 			(false);
		ToggleIcon 			(false);
	}

}
