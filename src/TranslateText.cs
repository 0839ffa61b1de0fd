/*
 * Shows the localised text for textKey in the sibling TextMeshPro component, upper-cased when
 * allCaps is set. It refreshes the text whenever the language changes, and the handler that Start
 * adds to the static event is removed in OnDestroy.
 */
using System;
using UnityEngine;
using SmartLocalization;
using TMPro;
public class TranslateText : MonoBehaviour
{	
	public string textKey;
	public bool allCaps = false;
	
	private TextMeshProUGUI textComponent; 
	
	void Start()
	{
        this.textComponent = GetComponent<TextMeshProUGUI>();
		ChangeText();
		LanguageManager.LanguageChanged += ChangeText;		
	}

	void OnDestroy()
	{
		LanguageManager.LanguageChanged -= ChangeText;
	}
	
	void ChangeText()
	{
		if (this.textComponent != null)
        {			
            if (allCaps)
            {
                this.textComponent.text = LanguageManager.Instance.GetTextValue(textKey).ToUpper();
            }
            else
            {
                this.textComponent.text = LanguageManager.Instance.GetTextValue(textKey);
            }
		}		
	}
}
