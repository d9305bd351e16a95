/*
 * Models a jersey as three colour elements, chest, arms and detail. Each element keeps a colour id
 * and the Color that id maps to in the cache's crest colour dictionary. The constructor reads the
 * three ids from a dictionary, and GetJerseyInfo writes the current ids back under the same keys,
 * so the two round-trip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Jersey {
    
	public enum jersey_element { chest, arms, detail };
    
    public class JerseyElement {

        private Color color;
        private string colorId;

        public JerseyElement(string colorId) {
            this.colorId = colorId;
            this.color = CacheBehaviour.Instance.crestsColorDictionary.Dictionary[colorId];
        }

        public Color Color {
            get { return color; }
        }

        public string ColorId {
            get { return colorId; }
            // Setting the id looks the colour up again so Color stays in step with it; an id not
            // in the dictionary throws from the lookup.
            set {
                colorId = value;
                color = CacheBehaviour.Instance.crestsColorDictionary.Dictionary[value];
            }
        }

    }

    public Jersey(Dictionary<string, object> crestInfo) {
        Chest = new JerseyElement((string)crestInfo["chest"]);
        Arms = new JerseyElement((string)crestInfo["arms"]);
        Detail = new JerseyElement((string)crestInfo["detail"]);
    }

    public JerseyElement Chest {
        get; set;
    }

    public JerseyElement Arms {
        get; set;
    }

    public JerseyElement Detail {
        get; set;
    }

    public Dictionary<string, object> GetJerseyInfo() {
        var jersey = new Dictionary<string, object> { 
			{ "chest", Chest.ColorId }, 
			{ "arms", Arms.ColorId },
			{ "detail", Detail.ColorId }
		};
        
		return jersey;
    }

}
