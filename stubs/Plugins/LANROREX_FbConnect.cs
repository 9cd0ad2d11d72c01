// Stand-in for the boundary to the social-network share service (Facebook, Twitter), which is not
// rebuilt: it never reaches a network and answers every share with a failure; only a test that
// sets nextShareSucceeds gets one success (an empty answer).
using UnityEngine;

public class LANROREX_FbConnect : MonoBehaviour
{
	public delegate void StringCallBack(string _sResponse);

	public const string FAILURE = "Share unavailable";

	/// <summary>Set only by tests: the next share answers success, once.</summary>
	public static bool nextShareSucceeds = false;

	static LANROREX_FbConnect instance;

	/// <summary>The answer given to the last share.</summary>
	public string sLastAnswer;

	public static LANROREX_FbConnect GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("LANROREX_FbConnect");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<LANROREX_FbConnect>();
		}
		return instance;
	}

	public void ShareForHelp()
	{
		Answer(null);
	}

	public void ShareForStars(StringCallBack _callback)
	{
		Answer(_callback);
	}

	public void ShareTwitterForStars(StringCallBack _callback)
	{
		Answer(_callback);
	}

	void Answer(StringCallBack _callback)
	{
		sLastAnswer = nextShareSucceeds ? string.Empty : FAILURE;
		nextShareSucceeds = false;
		if (_callback != null)
			_callback(sLastAnswer);
	}
}
