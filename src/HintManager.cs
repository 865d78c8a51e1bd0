/*
 * Cycles through 14 loading hints, each with an optional image object and a shared label.
 * InitializeHints must run before ActivateCurrentHint, because it finds the label and hides every
 * child of panelHints.
 */
using UnityEngine;

public class HintManager
{
	private GameObject currentHintImage;
	private UILabel hintLabel;	
	
	private int hintCount = 14;

	private int currentHintIndex = -1;
	
	public int GetCurrentHintIndex()
	{
		return currentHintIndex;
	}
	
	public void SetLastHintIndex(int lastIndex)
	{
		// Advances and wraps to the next hint: last index 5 gives 6, and 13 gives 0.
		currentHintIndex = (lastIndex + 1) % hintCount;
		SaveManager.SaveLastHintIndex();
	}
	
	public void InitializeHints()
	{
		Transform parent = GameObject.Find("panelHints").transform;
		currentHintImage = GameObject.Find("imgHint" + currentHintIndex);
		
		hintLabel = GameObject.Find("lblHint").GetComponent<UILabel>();
		
		int childCount = parent.childCount;
		for(int i = 0; i < childCount; ++i)
		{
			Transform child = parent.GetChild(i);
			child.gameObject.SetActive(false);
		}
	}
	
	public void ActivateCurrentHint()
	{
		if(currentHintImage != null)
			currentHintImage.SetActive(true);

		hintLabel.gameObject.SetActive(true);
		hintLabel.text = LanguageHelper.GetHintText(currentHintIndex);
	}
}
