using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so this component does nothing per frame.
/// </summary>
public class TouchManager : MonoBehaviour {

	GameObject mc;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
