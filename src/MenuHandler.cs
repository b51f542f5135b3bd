using UnityEngine;

public class MenuHandler : MonoBehaviour {

	//handles the main menu's clicks: the game mode, then the stage, which starts the game
	public virtual void ClickHandler(string target)
	{
		switch (target)
		{
			case "Race":
				// PositionManager reads GameMode: only 0 brings the enemies into the race.
				PlayerPrefs.SetInt("GameMode",0);
				break;
			case "TimeTrial":
				PlayerPrefs.SetInt("GameMode",1);
				break;
			case "Stage1":
			case "Stage2":
			case "Stage3":
				// Takes the digits after "Stage": "Stage2" gives 2.
				PlayerPrefs.SetInt("Stage",int.Parse(target.Substring(5)));
				Application.LoadLevel("GameScene");
				break;
		}
	}
}
