using UnityEngine;
using System.Collections;

/// <summary>
/// The loading screen: when asked, shows the hint after the last one shown for about a second,
/// then loads Globals.sceneToBeLoaded.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	void Start()
	{
		bool showHint = Globals.showHintOnLoading;
		if (showHint)
			Globals.hintManager.SetLastHintIndex(SaveManager.LoadLastHintIndex());
		
		Globals.hintManager.InitializeHints();
		
		if (showHint)
			Globals.hintManager.ActivateCurrentHint();
		
		StartCoroutine("LoadScene");
	}
	
	IEnumerator LoadScene()
	{
		yield return new WaitForSeconds(Globals.showHintOnLoading ? 1f : 0f);
		Application.LoadLevel(Globals.sceneToBeLoaded);
	}
}
