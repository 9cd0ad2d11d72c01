/*
 * Fills the level info panel for one SavedLevel: the star bar, the description, the thumbnail, the
 * big-wave button with its stars, and a button that resumes at a saved wave.
 */
using UnityEngine;

public class GUI_LevelInfos : MonoBehaviour
{
    public LANROREX_MenuMapLevelThumbnails scrptThumbnails;
    public UITexture txt;

    public UISprite sprtStars;

    public UISprite sprtStarsBigWave;
    public UISprite sprtStarsBigWaveBg;
    public GameObject goLockBigWave;
    public GameObject goBigWaveButton;
    public UIButton scrptBtnPlayBigWave;
    public UISprite sprtBtnBigWave;

    public UILabel lblDescription;
    public GameObject goBtnPlayWave;
    public UILabel lblPlayWave;

    public void Init(SavedLevel lvl)
    {
        // Stars show only for an unlocked level with a score. Each star is 54 wide, so a score of
        // 3 gives 162.
        if (lvl.bIsUnlocked && lvl.iScore > 0)
        {
            NGUITools.SetActive(sprtStars.gameObject, true);
            sprtStars.width = lvl.iScore * 54;
        }
        else
        {
            NGUITools.SetActive(sprtStars.gameObject, false);
        }

        // The description key and the thumbnail share iLevelWithCastleIndice. Index 0 uses
        // "DESCRIPTION_LEVEL1" and tTextures[0], so tTextures needs one entry for each index.
        lblDescription.text = Language.Get("DESCRIPTION_LEVEL" + (lvl.iLevelWithCastleIndice + 1));
        txt.mainTexture = scrptThumbnails.tTextures[lvl.iLevelWithCastleIndice];

        // The big-wave mode depends only on iScore > 0. Default and disabled colours are set
        // together so the button keeps one tint in either state. Switching the collider off stops
        // clicks on a greyed button.
        if (lvl.iScore > 0)
        {
            scrptBtnPlayBigWave.enabled = true;
            scrptBtnPlayBigWave.defaultColor = Color.white;
            scrptBtnPlayBigWave.disabledColor = Color.white;
            sprtBtnBigWave.color = Color.white;
            goBigWaveButton.collider.enabled = true;
            goLockBigWave.SetActive(false);
            NGUITools.SetActive(sprtStarsBigWaveBg.gameObject, true);

            // Big-wave stars show only when that mode has its own score. Their star background
            // shows as soon as the mode is open.
            if (lvl.iScoreBigWave > 0)
            {
                NGUITools.SetActive(sprtStarsBigWave.gameObject, true);
                sprtStarsBigWave.width = lvl.iScoreBigWave * 54;
            }
            else
            {
                NGUITools.SetActive(sprtStarsBigWave.gameObject, false);
            }
        }
        else
        {
            NGUITools.SetActive(sprtStarsBigWave.gameObject, false);
            NGUITools.SetActive(sprtStarsBigWaveBg.gameObject, false);
            scrptBtnPlayBigWave.enabled = false;
            sprtBtnBigWave.color = Color.gray;
            scrptBtnPlayBigWave.disabledColor = Color.gray;
            scrptBtnPlayBigWave.defaultColor = Color.gray;
            goBigWaveButton.collider.enabled = false;
            goLockBigWave.SetActive(true);
        }

        // The label shows the wave one-based: iWave 4 reads as the PLAY_WAVE text followed by 5.
        if (lvl.iWave > 0)
        {
            goBtnPlayWave.SetActive(true);
            lblPlayWave.text = Language.Get("PLAY_WAVE") + " " + (lvl.iWave + 1);
        }
        else
        {
            goBtnPlayWave.SetActive(false);
        }
    }
}
