/*
 * Keeps the last pseudo passed to OnSubmitPseudo in a public field.
 */
using UnityEngine;

public class FriendSelectionPanel : MonoBehaviour {
	
	public string pseudo;
		
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void OnSubmitPseudo(string _pseudo) {
		pseudo = _pseudo;
	}
}
