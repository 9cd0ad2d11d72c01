/*
 * Shows modal popups in four layouts (text, image, ability icon, one or more images with stats) on
 * one shared panel. Most layouts set Time.timeScale to 0 while shown; OK() restores the saved
 * scale, hides every layout and calls the answer callback. bMessageAvailable marks whether a popup
 * is open. Only ShowMessageOK queues a message when one is open; the other Show methods overwrite
 * the open popup's callback and labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageOk : Object {
	public string sTitle;
	public string sText;
	public StaticCollection.EventSimple evtAnswer;
}

public class GUI_Messages : MonoBehaviour {
	
	public GameObject goPanel;
	public GameObject goMessageImage;
	public UILabel lblMessageImageText;
	public UISprite sprtImageImage;

	public GameObject goMessageOK;
	public UILabel lblMessageOKTitle;
	public UILabel lblMessageOKText;

    public GameObject goMessageOKImage;
    public UILabel lblMessageOKImageTitle;
    public UILabel lblMessageOKImageText;
	public UILabel lblMessageOKImageTextStats;  // texte où on affiche les dégats
    public UISprite sprtImageOK;

	public GameObject goMessageAbility;
	public UISprite sprtAbilityIcon;

	/// <summary>
	/// The callback of the popup on screen, called by OK().
	/// </summary>
	private StaticCollection.EventSimple evtAnswer;

	// The time scale OK() restores: the one that ran before the first of the open popups.
	private float fSavedTimeScale;
    public GameObject goImgToDuplicate;
    /// <summary>
    /// Copies of goImgToDuplicate made for the current image popup; each new image popup destroys
    /// the previous set.
    /// </summary>
    private GameObject[] tdoDuplicateImgs;

	/// <summary>
	/// Messages from ShowMessageOK held until the open popup is closed, oldest first.
	/// </summary>
	private List<MessageOk> lPendingMessage;
	private bool bMessageAvailable = true;

	public void ShowMessageOK(string _sTitle, string _sText, StaticCollection.EventSimple _evtAnswer) {
		MessageOk lMessage = new MessageOk();
		lMessage.sTitle = _sTitle;
		lMessage.sText = _sText;
		lMessage.evtAnswer = _evtAnswer;
		if (!bMessageAvailable) {
			if (lPendingMessage == null) {
				lPendingMessage = new List<MessageOk>();
			}
			lPendingMessage.Add(lMessage);
			// Each queued message starts its own waiting coroutine.
			StartCoroutine(CoroutineCheckPendingMessage());

		}
		else {
			ProcessMessageOk(lMessage);
		}
	}

	private IEnumerator CoroutineCheckPendingMessage() {
		// Waits frame by frame until OK() frees the popup. When several coroutines wait, the first
		// to resume takes a message and sets the flag back, so the rest keep waiting.
		while (!bMessageAvailable) {
			yield return null;
		}
		if (lPendingMessage.Count>0) {
			ProcessMessageOk(lPendingMessage[0]);	
			lPendingMessage.RemoveAt(0);
		}
		// One message is shown per free slot; if more remain, another coroutine waits for the next
		// OK().
		if (lPendingMessage.Count>0) {
			StartCoroutine(CoroutineCheckPendingMessage());
		}
	}

	private void ProcessMessageOk(MessageOk message) {		
		bMessageAvailable = false;
		// Called only while no popup is open, so the scale saved here is the one running before
		// any popup.
		fSavedTimeScale = Time.timeScale;
		Time.timeScale = 0;
		evtAnswer = message.evtAnswer;
		LANROREX_StaticUtils.NGUIActivate(goPanel,true);
		lblMessageOKTitle.text = message.sTitle;
		lblMessageOKText.text = message.sText;		
		LANROREX_StaticUtils.NGUIActivate(goMessageOK,true);
	}
    
    public void ShowMessageOKImage(string _sTitle, string _sText, string _sDamage, string _sImageName, StaticCollection.EventSimple _evtAnswer)
    {
        // The scale is saved only when no popup is open, so stacking popups does not save the
        // paused scale 0.
        if (bMessageAvailable) fSavedTimeScale = Time.timeScale;
        bMessageAvailable = false;
        evtAnswer = _evtAnswer;
		lblMessageOKImageTextStats.text = _sDamage;
        lblMessageOKImageTitle.text = _sTitle;
        lblMessageOKImageText.text = _sText;

        if (tdoDuplicateImgs != null)
        {
            foreach (GameObject item in tdoDuplicateImgs)
            {
                Destroy(item);
            }
        }


        sprtImageOK.spriteName = _sImageName;
        // The popup appears after a 1-second WaitForSeconds.
        StartCoroutine(DelayShowMessageOKImage(1));
    }


	public void ShowMessageAbility(string _sAbility, StaticCollection.EventSimple _evtAnswer) {
		if (bMessageAvailable) fSavedTimeScale = Time.timeScale;
		bMessageAvailable = false;
		evtAnswer = _evtAnswer;
		sprtAbilityIcon.spriteName = _sAbility;
		sprtAbilityIcon.MakePixelPerfect ();
		LANROREX_StaticUtils.NGUIActivate(goPanel,true);
		LANROREX_StaticUtils.NGUIActivate(goMessageAbility,true);
		Time.timeScale = 0;
	}

    private IEnumerator DelayShowMessageOKImage(float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        LANROREX_StaticUtils.NGUIActivate(goPanel,true);
        LANROREX_StaticUtils.NGUIActivate(goMessageOKImage,true);
		LANROREX_StaticUtils.NGUIActivate(goImgToDuplicate,true);
    }
	
	
    private IEnumerator DelayShowMessageOKImages(float _fDelay) {
		yield return new WaitForSeconds (_fDelay);
		LANROREX_StaticUtils.NGUIActivate(goPanel, true);
		LANROREX_StaticUtils.NGUIActivate(goMessageOKImage, true);
		// The template object stays hidden once its copies have been placed.
		LANROREX_StaticUtils.NGUIActivate(goImgToDuplicate, false);
	}

	private IEnumerator DelayShowAbilityMessage(float _fDelay) {
		yield return new WaitForSeconds(_fDelay);
		LANROREX_StaticUtils.NGUIActivate(goPanel,true);
		LANROREX_StaticUtils.NGUIActivate(goMessageAbility,true);
	}

    public void ShowMessageOKImage(string _sTitle, string _sText,string _sDamages, string[] _tsImageName, StaticCollection.EventSimple _evtAnswer)
    {
		lblMessageOKImageTextStats.text = _sDamages;
        if (bMessageAvailable) fSavedTimeScale = Time.timeScale;
        bMessageAvailable = false;
        evtAnswer = _evtAnswer;
        lblMessageOKImageTitle.text = _sTitle;
        lblMessageOKImageText.text = _sText;
     
        int iCount = 0;
        float curDelta=0;
     
        
        // Picks the x of the first image so the row is centred for 2 to 4 images, then steps each
        // copy 145 to the right. For 3 images: -150, -5, 140. Any other count starts at 0.
        switch (_tsImageName.Length)
        {
            case 2:
                curDelta = -70;
                break;
            case 3:
                curDelta = -150;
                break;
            case 4:
                curDelta = -215;
                break;
            default:
                break;
        }


		if (tdoDuplicateImgs!=null) {
			foreach(GameObject o in tdoDuplicateImgs) {
				Object.Destroy(o);
			}
		}
		tdoDuplicateImgs = new GameObject[_tsImageName.Length];

        // For each name this instantiates the template under the image popup, places it and sets
        // the sprite on its GUI_Sprite, storing the copy for the next call to destroy.
        foreach(string sName in _tsImageName) {
			GameObject o = Instantiate(goImgToDuplicate) as GameObject;
			o.transform.parent = goMessageOKImage.transform;
			o.transform.localPosition = Vector3.zero + new Vector3(curDelta+(iCount*145), 0, 0);
            o.transform.localScale = new Vector3(1, 1, 1);
        
			GUI_Sprite scrptImg =o.GetComponent<GUI_Sprite>();
			scrptImg.sprt.spriteName = sName;
	        
			tdoDuplicateImgs[iCount] = o;
			
			LANROREX_StaticUtils.NGUIActivate(o,true);
			
			iCount++;
			// The second sprite is shown on every image but the last; for 3 images, on the first
			// two.
			if (iCount < _tsImageName.Length)
			{
				LANROREX_StaticUtils.NGUIActivate(scrptImg.sprt2.gameObject,true);
				
			}
        }

		StartCoroutine(DelayShowMessageOKImages(1));
    }
    
    
	public void ShowMessageImage(string _sText, string _sImageName, StaticCollection.EventSimple _evtAnswer) {
		if (bMessageAvailable) fSavedTimeScale = Time.timeScale;
		bMessageAvailable = false;
		Time.timeScale = 0;
		evtAnswer = _evtAnswer;
		LANROREX_StaticUtils.NGUIActivate(goPanel,true);
		lblMessageImageText.text = _sText;
		sprtImageImage.spriteName = _sImageName;
		LANROREX_StaticUtils.NGUIActivate(goMessageImage,true);		
	}
		
	public void OK() {
		// Restores the scale saved when the first open popup appeared, then frees the slot so a
		// queued message can show on a later frame.
		Time.timeScale = fSavedTimeScale;
		bMessageAvailable = true;
		LANROREX_StaticUtils.NGUIActivate(goMessageImage,false);
		LANROREX_StaticUtils.NGUIActivate(goMessageAbility,false);
		LANROREX_StaticUtils.NGUIActivate(goMessageOKImage,false);
		LANROREX_StaticUtils.NGUIActivate(goMessageOK,false);
		LANROREX_StaticUtils.NGUIActivate(goPanel,false);
		// The callback runs after every layout is hidden and the flag is reset, so it can open a
		// new popup.
		if (evtAnswer!=null) {
			evtAnswer();
		}
	}
}
