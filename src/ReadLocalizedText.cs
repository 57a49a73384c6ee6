/*
 * Shows the localized text for a key on the first text component found, checked in the order
 * UILabel, GUIText, TextMesh. Only the UILabel also gets the current language's font.
 */
using UnityEngine;

public class ReadLocalizedText : MonoBehaviour {
	[SerializeField]
	string key;
	public string Key{
		get {return key;}
		// Setting Key refreshes at once; OnEnable refreshes as well.
		set {key = value; Refresh();}
	}
	
	void OnEnable () {
		Refresh();
       
	}
	
	public void Refresh(){
		// Nothing happens until LanguageManager has an instance, or while no key is set.
		if(null == LanguageManager.Instance){
			return;
		}
		if(string.IsNullOrEmpty(key)){
			return;
		}
        if (gameObject.GetComponent<UILabel>() != null) {
			UILabel label = gameObject.GetComponent<UILabel>();
			UIFont font = LanguageManager.Instance.GetFont();
			if(label.font != font)
			{
				label.font = font;
			}
			label.text = LanguageManager.Instance.getValue(key);
        }
        else if (guiText != null) {
            guiText.text = LanguageManager.Instance.getValue(key);
        }
        else if (gameObject.GetComponent <TextMesh>() != null) {
            gameObject.GetComponent<TextMesh>().text = LanguageManager.Instance.getValue(key);

        }
	}

}
