/*
 * Models a crest as six parts, each a CrestElement with a part id and a color id, and converts
 * between that model and a nested dictionary. The constructor reads a dictionary keyed by part
 * name, each entry holding "id" and "color" strings. GetCrestInfo writes the same shape back, so
 * its output can be passed to the constructor again. Each CrestElement looks up its Color and
 * sprite name through CacheBehaviour.Instance when it is built, so that cache must be ready before
 * any crest is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class Crest
{
	/// <summary>
	/// One value per part; CrestElement passes it to the cache to pick the sprite for that part.
	/// </summary>
	public enum crest_elements{
		filling,
		pattern,
		frame,
		head,
		foot,
		icon
	}

	//Variables
	CrestElement filling;
	CrestElement pattern;
	CrestElement frame;
	CrestElement head;
	CrestElement foot;
	CrestElement icon;

	//Constructor
	public Crest(Dictionary<string, object> crestInfo){
		// Each entry is read by indexer and cast directly, so a missing part, "id" or "color" key
		// throws, and a value of another type fails the cast.
		Dictionary<string, object> fillingInfo = (Dictionary<string, object>)crestInfo ["filling"];
		string fillingId = (string)fillingInfo ["id"];
		Filling = new CrestElement (fillingId, (string)fillingInfo["color"], crest_elements.filling);

		Dictionary<string, object> patternInfo = (Dictionary<string, object>)crestInfo ["pattern"];
		string patternId = (string)patternInfo ["id"];
		Pattern = new CrestElement (patternId, (string)patternInfo["color"], crest_elements.pattern);

		Dictionary<string, object> frameInfo = (Dictionary<string, object>)crestInfo ["frame"];
		string frameId = (string)frameInfo ["id"];
		Frame = new CrestElement (frameId, (string)frameInfo["color"], crest_elements.frame);

		Dictionary<string, object> headInfo = (Dictionary<string, object>)crestInfo ["head"];
		string headId = (string)headInfo ["id"];
		Head = new CrestElement (headId, (string)headInfo["color"], crest_elements.head);

		Dictionary<string, object> footInfo = (Dictionary<string, object>)crestInfo ["foot"];
		string footId = (string)footInfo ["id"];
		Foot = new CrestElement (footId, (string)footInfo["color"], crest_elements.foot);

		Dictionary<string, object> iconInfo = (Dictionary<string, object>)crestInfo ["icon"];
		string iconId = (string)iconInfo ["id"];
		Icon = new CrestElement (iconId, (string)iconInfo["color"], crest_elements.icon);
	}

	//Getters and Setters
	public CrestElement Filling
	{
		get{ return filling; }
		set{ filling = value; }
	}

	public CrestElement Pattern
	{
		get{ return pattern; }
		set{ pattern = value; }
	}

	public CrestElement Frame
	{
		get{ return frame; }
		set{ frame = value; }
	}

	public CrestElement Head
	{
		get{ return head; }
		set{ head = value; }
	}

	public CrestElement Foot
	{
		get{ return foot; }
		set{ foot = value; }
	}

	public CrestElement Icon
	{
		get{ return icon; }
		set{ icon = value; }
	}

	/// <summary>
	/// Builds a fresh dictionary on each call, with one inner dictionary per part holding the
	/// current Id and ColorId; every part field must be non-null. Color and Sprite are not written,
	/// since the constructor derives them again.
	/// </summary>
	public Dictionary<string, object> GetCrestInfo(){
		Dictionary<string, object> crestDict;
		
		Dictionary<string, object> fillingDict = new Dictionary<string, object> { 
			{ "id", filling.Id }, 
			{ "color", filling.ColorId } 
		};
		
		Dictionary<string, object> patternDict = new Dictionary<string, object> { 
			{ "id", pattern.Id }, 
			{ "color", pattern.ColorId } 
		};
		
		Dictionary<string, object> frameDict = new Dictionary<string, object> { 
			{ "id", frame.Id }, 
			{ "color", frame.ColorId } 
		};
		
		Dictionary<string, object> headDict = new Dictionary<string, object> { 
			{ "id", head.Id }, 
			{ "color", head.ColorId } 
		};
		
		Dictionary<string, object> footDict = new Dictionary<string, object> { 
			{ "id", foot.Id }, 
			{ "color", foot.ColorId } 
		};

		Dictionary<string, object> iconDict = new Dictionary<string, object> { 
			{ "id", icon.Id }, 
			{ "color", icon.ColorId } 
		};

		crestDict = new Dictionary<string, object> { 
			{ "filling", fillingDict }, 
			{ "pattern", patternDict }, 
			{ "frame", frameDict }, 
			{ "head", headDict }, 
			{ "foot", footDict }, 
			{ "icon", iconDict } 
		};
		
		return crestDict;
	}

	/// <summary>
	/// A single crest part: its id and color id, plus the Color and sprite name looked up from
	/// them.
	/// </summary>
	public class CrestElement{
		
		//Variables
		string id;
		string sprite;
		string colorId;
		Color color;
		crest_elements type;

		//Constructor
		public CrestElement(string id, string colorId, crest_elements type){
			this.id 		= id;
			this.colorId 	= colorId;
			this.type		= type;
			// Color and sprite are looked up once here, and afterwards only refreshed through the
			// Id and ColorId setters.
			this.color		= CacheBehaviour.Instance.crestsColorDictionary.Dictionary [colorId];
			this.sprite		= CacheBehaviour.Instance.GetCrestElementSprite(type, id);
		}

		//Getters and Setters
		public string Id{
			get{ return id; }
			// Setting Id looks up Sprite again using the current Type, so when changing both, set
			// Type first; a null id clears Sprite instead of looking it up.
			set{
				id 		= value;
				Sprite 	= id == null ? null: CacheBehaviour.Instance.GetCrestElementSprite(Type, id);
			}
		} 
		public string Sprite{
			get{ return sprite; }
			set{ sprite = value; }
		} 
		public string ColorId{
			get{ return colorId; }
			set{ 
				// Color has no setter of its own; it follows ColorId through a fresh lookup on
				// every assignment.
				colorId = value;
				color 	= CacheBehaviour.Instance.crestsColorDictionary.Dictionary [colorId];
			}
		}
		public Color Color{
			get{ return color; }
		} 
		public crest_elements Type{
			get{ return type; }
			set{ type = value; }
		}
	}
}
