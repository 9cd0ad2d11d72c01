/*
 * Loading screen kept across scenes. LoadLevel plays the show tween and closing-gate sound;
 * TweenFinished and LoadFirstLevel wait 0.5 s and open the intermediate Loading scene, whose
 * arrival makes OnLevelWasLoaded load the requested scene. In any other scene the object reparents
 * under the NGUI camera and rebinds its anchors, after which HideLoading plays the hide tween and
 * opening-gate sound and TweenHideFinished deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class LANROREX_Loading : MonoBehaviour {
	public AudioSource acClosingGate;

	public AudioSource acOpeningGate;

	public static LANROREX_Loading instance;

    public UITweener tweenShow;
    public UITweener tweenHide;

    private Vector3 vOne;


    public GameObject goPanel;
    public UIAnchor scrptAnchorCenter;
    public UIAnchor scrptAnchorBottom;

    string sLevelToLoad;
    public string sPrevLoadedLevel;

    bool bIsNGUIHierarchy = false;

    void Awake()
    {
        // Volumes are seeded only when missing, using -1 as the absent marker.
        if(PlayerPrefs.GetFloat("music_volume", -1) == -1)
        {
            PlayerPrefs.SetFloat("music_volume", 1.0f);
        }
        if (PlayerPrefs.GetFloat("sound_volume", -1) == -1)
        {
            PlayerPrefs.SetFloat("sound_volume", 0.45f);
        }

        LANROREX_StaticUtils.SetLoading(this);
        vOne = new Vector3(1, 1, 1);
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void OnLevelWasLoaded(int level)
    {

        // Arriving in Loading starts the load of sLevelToLoad; any other scene is a destination to
        // attach to.
        if (Application.loadedLevelName != "Loading")
        {
            bIsNGUIHierarchy = true;
            GameObject goCamNGUI = GameObject.FindGameObjectWithTag("CameraNGUI");

            if (goCamNGUI)
            {
                // Unit scale and zero local position place the screen in this scene's UI; the
                // anchors then need the new camera, root and a forced screen-size update to
                // reposition.
                transform.parent = goCamNGUI.transform;
                transform.localScale = vOne;
                transform.localPosition = Vector3.zero;

                UIRoot root = goCamNGUI.transform.parent.GetComponent<UIRoot>();

                scrptAnchorCenter.uiCamera = goCamNGUI.camera;
                scrptAnchorBottom.uiCamera = goCamNGUI.camera;

                scrptAnchorCenter.SetRoot(root);
                scrptAnchorBottom.SetRoot(root);


                scrptAnchorBottom.ScreenSizeChanged();
                scrptAnchorCenter.ScreenSizeChanged();
                
            }
            
            
        }
        else
        {
            Application.LoadLevel(sLevelToLoad);
        }
    }

    public static LANROREX_Loading GetInstance()
    {
        if (instance == null)
        {
            // A new instance is run through OnLevelWasLoaded at once so it attaches to the current
            // scene.
            instance = (Instantiate(Resources.Load("LANROREX/LANROREX_Loading")) as GameObject).GetComponent<LANROREX_Loading>();
            instance.OnLevelWasLoaded(0);
        }

        return instance;
    }

    public void HideLoading()
    {
        // Does nothing unless the panel and center anchor are active and the screen sits in an
        // NGUI hierarchy.
        if (goPanel.activeInHierarchy && scrptAnchorCenter.gameObject.activeInHierarchy && bIsNGUIHierarchy)
        {
            tweenHide.ResetToBeginning();

            tweenHide.Play();
			acOpeningGate.Play();
        }
    }

    public void LoadLevel(string _sLevel)
    {
        sPrevLoadedLevel = _sLevel;
        sLevelToLoad = _sLevel;

        ReInitElementsForTween(tweenShow);
        tweenShow.ResetToBeginning();
        tweenShow.Play();
		// The closing-gate sound only plays once the screen has attached to an NGUI scene.
		if (bIsNGUIHierarchy) acClosingGate.Play();
        NGUITools.SetActive(goPanel, true);
    }

    public void LoadFirstLevel(string _sLevel)
    {
        sPrevLoadedLevel = _sLevel;
        sLevelToLoad = _sLevel;
        StartCoroutine(LoadLevelDelay());
        NGUITools.SetActive(goPanel, true);
    }

    public void TweenHideFinished()
    {
        NGUITools.SetActive(goPanel, false);
    }

    void ReInitElementsForTween(UITweener _Tween)
    {
        _Tween.ResetToBeginning();
        if (_Tween.GetType() == typeof(TweenPosition))
        {
            _Tween.transform.localPosition = ((TweenPosition)_Tween).from;
        }
        else if (_Tween.GetType() == typeof(TweenScale))
        {
            _Tween.transform.localScale = ((TweenScale)_Tween).from;
        }
    }

    public void TweenFinished()
    {
        StartCoroutine(LoadLevelDelay());
    }

    IEnumerator LoadLevelDelay()
    {
        yield return new WaitForSeconds(0.5f);
        // Detaching first matters because children are destroyed with their parent on scene
        // change, and only this root object is kept by DontDestroyOnLoad.
        transform.parent = null;
        Application.LoadLevel("Loading");
    }

    IEnumerator LoadLevelAsync()
    {
        yield return new WaitForSeconds(.5f);
        AsyncOperation loading = Application.LoadLevelAsync(sLevelToLoad);
        while (!loading.isDone)
        {
            yield return 0;
        }
    }

}
