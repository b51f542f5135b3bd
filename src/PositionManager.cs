using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PositionManager : MonoBehaviour {

	public bool win;
	public bool loose;
	public RacePositionHandler playerPosHandler;
	public List<RacePositionHandler> racers = new List<RacePositionHandler>();
	public int laps = 3;
	private int finalPlayerPosition;

	//the racers in grid order, the player last; in a time trial the enemies don't race
	void Start () {
		if (PlayerPrefs.GetInt("GameMode")==0)
		{
			for (int i = 1; i < 4; i++)
			{
				racers.Add(GameObject.Find("Enemy"+i).GetComponent<RacePositionHandler>());
			}
		}
		playerPosHandler = GameObject.Find("Player").GetComponent<RacePositionHandler>();
		racers.Add(playerPosHandler);
	}

	//orders the racers by checkpoints passed, the leader first; the race is over when the leader has driven all laps
	void Update () {
		if (win || loose)
		{
			return;
		}
		// OrderByDescending is stable, so racers tied on checkpoints keep their order from the
		// frame before.
		racers = racers.OrderByDescending(r => r.checkpoints).ToList();
		// Only the leader is checked; laps rise only on passing Checkpoint0.
		if (racers[0].laps >= laps)
		{
			win = racers[0].Equals(playerPosHandler);
			loose = !win;
			// Positions start at 1: a player in the lead gets 1.
			finalPlayerPosition = racers.IndexOf(playerPosHandler)+1;
		}
	}

	public int getFinalPlayerPosition()
	{
		return finalPlayerPosition;
	}
}
