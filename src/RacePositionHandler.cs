using UnityEngine;

public class RacePositionHandler : MonoBehaviour {

	public int checkpoints;
	public int laps;
	private int nextCheckpoint = 1;
	private int checkpointCount;

	//Checkpoint0 is the start and finish line, the cars start on it
	void Start () {
		// Counts Checkpoint0, Checkpoint1 and so on up to the first missing number.
		while (GameObject.Find("Checkpoint"+checkpointCount))
		{
			checkpointCount++;
		}
	}

	//counts the checkpoints driven through in order, Checkpoint0 after the last ends a lap
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name != "Checkpoint"+nextCheckpoint)
		{
			return;
		}
		checkpoints++;
		if (nextCheckpoint==0)
		{
			laps++;
		}
		// With three checkpoints the expected order runs 1, 2, 0, 1, 2, 0.
		nextCheckpoint = (nextCheckpoint+1) % checkpointCount;
	}
}
