using UnityEngine;

public class Car : MonoBehaviour {

	public bool gameOver;
	public bool paused;
	public bool isStarted;
	private Vector3 pausedVelocity;

	//holds the car on the start line
	public void StartPause()
	{
		// Unlike Pause, this stores no velocity, so a later Pause(false) gives back whatever the
		// last Pause(true) stored.
		paused=true;
		rigidbody.velocity=Vector3.zero;
	}

	//stops the car, keeping its velocity to give it back when unpaused
	public void Pause(bool pause)
	{
		if(pause)
		{
			pausedVelocity=rigidbody.velocity;
			rigidbody.velocity=Vector3.zero;
		}
		else
		{
			rigidbody.velocity=pausedVelocity;
		}
		paused=pause;
	}

	public void win()
	{
		gameOver=true;
	}

	public void loose()
	{
		gameOver=true;
	}
}
