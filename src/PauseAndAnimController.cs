using UnityEngine;

public class PauseAndAnimController : MonoBehaviour {

	//stops or starts the animation that drives the car along the track
	public void Pause(bool pause)
	{
		// A stopped enemy also ignores "pass" commands until its animation runs again.
		animation.enabled=!pause;
	}
}
