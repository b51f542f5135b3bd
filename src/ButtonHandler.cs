using UnityEngine;

public class ButtonHandler : MonoBehaviour {

	private MenuHandler mh;
	// Use this for initialization
	void Start () {
		GameObject go = GameObject.Find("MenuHandler"); 
		mh= go.GetComponent<MenuHandler>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick(){
		Debug.Log("klikk! "+gameObject.name);
		// The button's GameObject name is the command sent, so renaming it changes the action.
		mh.ClickHandler(gameObject.name);
	}
}
