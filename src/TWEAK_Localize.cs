/*
 * On each enable, replaces the label's text with Language.Get's result for the key found in the
 * label at first enable.
 */
using UnityEngine;

public class TWEAK_Localize : MonoBehaviour
{
    private UILabel scrptLabel;

    private string sId = string.Empty;

    void OnEnable()
    {
        if (scrptLabel == null)
        {
            scrptLabel = gameObject.GetComponent<UILabel>();
        }
        // Reading the key only while sId is empty keeps re-enables from translating the translated
        // text again.
        if (sId == string.Empty)
        {
            sId = scrptLabel.text;
        }

        scrptLabel.text = Language.Get(sId);
    }
}
