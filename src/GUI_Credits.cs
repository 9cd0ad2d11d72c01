/*
 * A credits panel that replays its show tween from the start each time it opens. It also has a
 * button that opens a Twitter profile.
 */
using UnityEngine;

public class GUI_Credits : MonoBehaviour
{
    public UITweener tweenShow;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
        tweenShow.ResetToBeginning();
        tweenShow.Play();   
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void FollowTwitter()
    {
        Application.OpenURL("https://twitter.com/example_dev");
    }
}
