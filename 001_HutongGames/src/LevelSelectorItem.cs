/*
 * Shows one save slot's title, description and sprite in the level selector and starts its level
 * when clicked. The save-slot index must come from setSaveSlotIndex beforehand. LoadLevel makes
 * that slot current, fades the music and the screen, and then hands the level name to
 * TransitionScene.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectorItem : MonoBehaviour {
    public UISprite levelSprite;
    public UILabel lbTitle;
    public UILabel lbDescription;
    public UIRunesGUI runeGUI;

    private string _level;
    private int _levelIndex;
    private int _saveSlotIndex;


    /// <summary>
    /// Fills only the display fields and the level name; the level and save-slot indexes need their
    /// own setters.
    /// </summary>
    public void SetGameSlot(UILevelSelector.GameSlot item) {
        setTitle(item.LevelTitle);
        setDescription(item.levelDescription);
        setLevelSprite(item.levelSpriteName);
        setLevel(item.Level);
    }

    public void setLevelIndex(int index)
    {
        _levelIndex = index;
    }

    public void setSaveSlotIndex(int index)
    {
        _saveSlotIndex = index;
    }

    public void setLevel(string level)
    {
        _level = level;
    }

    public void setLevelSprite(string name)
    {
        levelSprite.spriteName = name;
    }

    public void setTitle(string title)
    {
        lbTitle.text = title;

        // With localization on, the title is used as the key, and Localize replaces the raw text
        // that was just assigned.
        if (lbTitle.GetComponent<LocalizedObject>().enabled) {
            lbTitle.GetComponent<LocalizedObject>().startText = title;
            lbTitle.GetComponent<LocalizedObject>().Key = title;
            lbTitle.GetComponent<LocalizedObject>().Localize();
        }
    }

    public void setDescription(string description)
    {		
        lbDescription.text = description;
    }

    public void OnClick ()
    {
        if(!enabled) return;
		StartCoroutine (LoadLevel ());
	}
	
	IEnumerator LoadLevel(){
        FBLikeButton.FadeOut(1f);
		LevelManager.ReloadingLevel = false;
        SaveSlotManager.sharedManager().SetCurrentSlotIndex(_saveSlotIndex);
		// Unity keeps the time scale across scene loads, so it is reset to 1 here before fading.
		Time.timeScale = 1;

		GameObject AudioToFade = GameObject.Find("MenuMusic");
		if (AudioToFade != null) {
			iTween.AudioTo(AudioToFade, 0f, 1f, 1f);
		}
		
		// fade the screen out
		yield return CameraFade.FadeToBlack(1f, 2);
		
		TransitionScene.LoadLevel (_level);
	}
}
