/*
 * Keeps a label showing one resource's value, read from the resource list at iResourceIndice on
 * Start and updated whenever the resource manager reports a change.
 */
using UnityEngine;

public class GUI_ResourceUpdater : MonoBehaviour {

	/// <summary>
	/// Position in the resource array, used both for the first read and in the change handler.
	/// </summary>
	public int iResourceIndice = 0;
	public UILabel lbl;

	void Start() {
		ResourceManager.resourceManager.evtRscModified += new ResourceManager.EventResourceModified(OnResourceModified);
		lbl.text = ResourceManager.GetResourceList()[iResourceIndice].value.ToString();
	}

	private void OnResourceModified(Resource[] _tResources) {
		lbl.text = _tResources[iResourceIndice].value.ToString();
	}
}
