/*
 * On each enable, sets the label's text to Language.Get's result for a key taken from the label's
 * text the first time.
 */
using UnityEngine;

public class TWEAK_LocalisePlatformDependant : MonoBehaviour
{
    private UILabel scrptLabel;

    private string sId = string.Empty;


    void OnEnable()
    {
        if (scrptLabel == null)
        {
            scrptLabel = gameObject.GetComponent<UILabel>();
        }
        // The key is captured only once, so later enables look up the original key and not the
        // already translated text.
        if (sId == string.Empty)
        {
            sId = scrptLabel.text;
        }

        scrptLabel.text = Language.Get(sId);
    }
}
