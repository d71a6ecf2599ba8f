/*
 * Shows a how-to-play panel automatically until the player opts out, and stores that choice as an
 * integer in PlayerPrefs. After that the panel opens only on request, and its opt-out button is
 * hidden.
 */
using UnityEngine;

public class HowToPlayController : MonoBehaviour
{

	public GameObject goBtnOfStopAutoHide;	
	public GameObject goOfHowToPlay;

	private string strKeyAutoHasDone = "IsAutoHasDone";

	void Start()
	{
		// GetInt returns 0 for a missing key, so on a first run the panel is shown.
		if (PlayerPrefs.GetInt(strKeyAutoHasDone) == 0)
			ShowHowToPlay();
		else
			HideHowToPlay();
	}	
	
	public void ShowHowToPlay() 
	{
		goOfHowToPlay.SetActive(true);
		if (PlayerPrefs.GetInt(strKeyAutoHasDone) != 0) 
		{
			goBtnOfStopAutoHide.SetActive(false);	
		}
	}
	
	public void HideHowToPlay() 
	{
		goOfHowToPlay.SetActive(false);
	}

	public void HideAndNotShow()
	{
		PlayerPrefs.SetInt(strKeyAutoHasDone, 1);
		PlayerPrefs.Save();
		HideHowToPlay();
	}
	
	public void OpenHowToPlayWeb() 
	{
		Application.OpenURL(utilURLs.UrlOfNews);
	}

}
