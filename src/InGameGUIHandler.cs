/*
 * Runs the in-game HUD and the race flow for one stage, with settings read from PlayerPrefs:
 * "Stage", "GameMode" and a per-stage best time. Start removes the unused HUD, caches labels and
 * racers, pauses every racer and starts a countdown built from chained WaitAndDo coroutines. At
 * four seconds StartGame unpauses the racers and a self-rescheduling timer begins counting
 * seconds. Update polls PositionManager for a win or loss, refreshes speed, time and standing, and
 * toggles the pause menu. Finish stores an outcome code, time and position in PlayerPrefs for the
 * menu scene, then loads it.
 */
using UnityEngine;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using System;


public class InGameGUIHandler : MenuHandler {


	/// <summary>
	/// Parameterless callback type that WaitAndDo invokes after its delay.
	/// </summary>
	private delegate void DelayedMethod();
	private GameObject pausePanel;
		
	private UILabel speedText;
	private GameObject avatar;
	private UILabel timeText;
	private UILabel timeText2;
	private UILabel standingText;
	private UILabel standingText2;
	private PositionManager posManager;
	/// <summary>
	/// Stays -1 until a win or loss stores the final position from PositionManager.
	/// </summary>
	private int PlayerPos = -1;
	private UILabel soundSwitch;
	private Car player;
	private PauseAndAnimController enemy1;
	private PauseAndAnimController enemy2;
	private PauseAndAnimController enemy3;
	/// <summary>
	/// Frame counter that throttles the standing lookup in Update.
	/// </summary>
	private int counter;
	/// <summary>
	/// Starts at 0, which is first place, so a player who starts first gets no standing text until
	/// the standing changes.
	/// </summary>
	private int lastStanding;
	private bool isRace;
	private bool isFinish;
	private float bestTime;
	/// <summary>
	/// Whole seconds counted by incrementTime.
	/// </summary>
	private int time;
	
	private bool isStarted;
	/// <summary>
	/// Runs from 0 to 4; at 4 the countdown chain stops.
	/// </summary>
	private int countdownCounter;

	
	// Use this for initialization
	void Start () {
		
		// The key joins "BestTime" with the stage number, so stage 2 reads "BestTime2".
		if (PlayerPrefs.HasKey("BestTime"+PlayerPrefs.GetInt("Stage")))
		{
			bestTime=PlayerPrefs.GetInt("BestTime"+PlayerPrefs.GetInt("Stage"));
			
		} else
		{
			// 99900 is the value used when no record is stored; the best-time label shows it as
			// 00:00.
			bestTime=99900;
		}
		
		// GameMode 0 is a race against enemies, and any other value is a solo run, so the HUD for
		// the other mode is removed.
		if (PlayerPrefs.GetInt("GameMode")==0)
		{
			DestroyImmediate(GameObject.Find ("HUD1"));
		} else
		{
			DestroyImmediate(GameObject.Find ("HUD0"));
		}
		
		pausePanel = GameObject.Find ("PauseMenu");
		speedText = GameObject.Find ("Speed").GetComponent<UILabel>();
		standingText  = GameObject.Find ("Standing").GetComponent<UILabel>();
		standingText2  = GameObject.Find ("Standing2").GetComponent<UILabel>();
		timeText = GameObject.Find ("Time").GetComponent<UILabel>();
		timeText2 = GameObject.Find ("Time2").GetComponent<UILabel>();
		avatar =  GameObject.Find("Player");
		posManager =  GameObject.Find("MainCamera").GetComponent<PositionManager>();
		soundSwitch =  GameObject.Find("SoundSwitch").GetComponent<UILabel>();
		// Hidden only after the Find call, because GameObject.Find returns only active objects and
		// could not locate the panel once it is inactive.
		NGUITools.SetActive (pausePanel , false);
		Debug.Log ("PosManager:"+posManager+"camera:"+ GameObject.Find("MainCamera"));
		Debug.Log("best time:"+bestTime);

		player=avatar.GetComponent<Car>();
		
		enemy1=GameObject.Find("Enemy1").GetComponent<PauseAndAnimController>();
		enemy2=GameObject.Find("Enemy2").GetComponent<PauseAndAnimController>();
		enemy3=GameObject.Find("Enemy3").GetComponent<PauseAndAnimController>();
		
		// Every racer stays frozen until StartGame runs.
		player.StartPause();
		enemy1.Pause(true);
		enemy2.Pause(true);
		enemy3.Pause(true);
		
		
		if(PlayerPrefs.GetInt("GameMode")==0)
		{
			isRace=true;
			timeText2.text=string.Empty;
		}
		else
		{
			isRace=false;
			NGUITools.SetActive(GameObject.Find("Enemy1"), false);
			NGUITools.SetActive(GameObject.Find("Enemy2"), false);
			NGUITools.SetActive(GameObject.Find("Enemy3"), false);
			NGUITools.SetActive(GameObject.Find("Enemy1_MinimapAvatar"), false);
			NGUITools.SetActive(GameObject.Find("Enemy2_MinimapAvatar"), false);
			NGUITools.SetActive(GameObject.Find("Enemy3_MinimapAvatar"), false);
			// Formats the best time as minutes and seconds, so 125 seconds gives 2 and 5 and shows
			// "02'05\"". Minutes wrap at 60.
			int bt_sec = Math.Abs((Int32)bestTime%60);
			int bt_min = Math.Abs((Int32)((bestTime / 60) % 60));
			string bestMinuteString = bt_min.ToString();
			string bestSecondString = bt_sec.ToString();
			if(bt_min<10) {bestMinuteString="0"+bestMinuteString;}
			if(bt_sec<10) {bestSecondString="0"+bestSecondString;}
			timeText2.text=bestMinuteString+"'"+bestSecondString+"\"";
			if (bestTime==99900)
			{
				timeText2.text="00:00";
			}
			
		}
		
		// hide Countdown
		for (int i = 3; i > -1; i--)
		{
			 // Countdown3 to Countdown0 start at zero scale so that CountDown can tween them up.
			 GameObject curObj=GameObject.Find("Countdown"+i);
			curObj.transform.localScale=Vector3.zero;
		}
		
		Debug.Log("Loadmusic for stage:"+PlayerPrefs.GetInt("Stage"));
		ScoreAndMusicManager.Instance.StartLevelSounds(PlayerPrefs.GetInt("Stage"));
		
		if(ScoreAndMusicManager.Instance.isSoundsOn()==true)
		{
			soundSwitch.text="ON";
		}
		else
		{
			soundSwitch.text="OFF";
		}
		
		startCountdown();
	}
	
	
	
	//tick the timer
	public void incrementTime()
	{
		// check if we are running, not paused or not over
		if(!pausePanel.active && !player.gameOver && !player.paused)
		{
			// Counts a second only while the pause panel is hidden and the car is neither finished
			// nor paused.
			time++;
		}
		// Always reschedules itself, so the tick keeps running and simply skips counting while the
		// game is stopped.
		StartCoroutine(WaitAndDo(1.0f, new DelayedMethod(incrementTime)));
	}
	
	
	
	//sets up the timings for the countdown sequence
	public void startCountdown()
	{
		// checks so its still enabled
	   if(ScoreAndMusicManager.Instance)
	   {
			// Timeline: CountDown at 0.5 s, countdown sound at 1 s, race start and timer at 4 s.
			StartCoroutine(WaitAndDo(1.0f,new DelayedMethod(ScoreAndMusicManager.Instance.CountDown)));
	   }
	   StartCoroutine(WaitAndDo(4.0f,new DelayedMethod(StartGame)));
	   StartCoroutine(WaitAndDo(4.0f, new DelayedMethod(incrementTime)));
	   
	   StartCoroutine(WaitAndDo(0.5f,new DelayedMethod(CountDown)));	
	}
	
	//activates the current number in the countdown
	public void CountDown()
	{
		// checks so it doesnt get to the last object
		if(countdownCounter<4)
		{
			// countdownCounter 0 shows Countdown3 and StartLight0, and 3 shows Countdown0 and
			// StartLight3. Numbers appear at 0.5, 1.5, 2.5 and 3.5 s. The last one shrinks at 4 s,
			// when StartGame fires.
			GameObject curObj =GameObject.Find("Countdown"+(3-countdownCounter));
			Debug.Log ("GO = "+curObj);
			iTween.ScaleTo(curObj,iTween.Hash("scale", new Vector3(457,457,1),"time", 0.5f,"easetype", iTween.EaseType.easeOutElastic));
			StartCoroutine(WaitAndDo(0.5f,new DelayedMethod(countDownOut)));
			curObj =GameObject.Find("StartLight"+countdownCounter);
			curObj.renderer.enabled=true;
			// The halo is looked up by its type name and cast to Behaviour so it can be switched
			// on.
			Behaviour halo = (Behaviour)curObj.GetComponent("Halo"); 
			halo.enabled = true;
		
		}
	}
	//this moves the number out and increments countdown
	//and calls first function 0.5 seconds later
	public void countDownOut()
	{
		GameObject curObj =GameObject.Find("Countdown"+(3-countdownCounter));
		iTween.ScaleTo(curObj,iTween.Hash("scale", new Vector3(0,0,0),"time", 0.5f,"easetype", iTween.EaseType.easeInBack));
		// Incremented after the shrink, so the shrink and the previous grow both target the same
		// number.
		countdownCounter++;
		StartCoroutine(WaitAndDo(0.5f,new DelayedMethod(CountDown)));
	}

	//start the race
	public void StartGame()
	{
		// isStarted decides whether UnPause and the Back button release the racers.
		isStarted=true;
		UnPause();
		player.isStarted=true;
	}

	//used to check winconditions, to display position in minimap and sets infotext
	void Update()
	{
		// did we win?
		if (posManager.win && !isFinish)
		{
			// isFinish is set first so this branch runs only once. Finish follows 5 seconds later.
			// The return skips the HUD refresh and the key check for this frame.
			isFinish=true;
			player.win();
			PlayerPos = posManager.getFinalPlayerPosition();
			Debug.Log("Player position"+PlayerPos);
			StartCoroutine(WaitAndDo(5f, new DelayedMethod(Finish)));
			return;
		}
		//did we lose
		else if (posManager.loose && !isFinish)
		{
			isFinish=true;
			player.loose();
			PlayerPos = posManager.getFinalPlayerPosition();
			Debug.Log("Player position"+PlayerPos);
			StartCoroutine(WaitAndDo(5f, new DelayedMethod(Finish)));
			return;
		}
		
		if(!isFinish)
		{
			SetSpeedText();
			SetTimeText(time);

			// The counter increments from 0 through 10 and the check runs when it reaches 11, so
			// the standing is recomputed every 12th frame.
			if (counter > 10)
			{
				if(lastStanding != GetPlayerStanding(posManager.playerPosHandler,posManager.racers))
				{
					SetPlayerStandingText(GetPlayerStanding(posManager.playerPosHandler,posManager.racers));
					lastStanding= GetPlayerStanding(posManager.playerPosHandler,posManager.racers);
				}
				counter=0;
			}
			else
			{
				counter ++;
			}
		}
		
		// press p or escape to open up the settings menu
		if(Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape) ) {
			
			// The key opens or closes the menu through the same ClickHandler paths as the buttons.
			if(!pausePanel.active ) 
			{
				ClickHandler("Pause");
				
			}
			else 
			{
				ClickHandler("Back");
				
			}
		}
	}
	
	//delays the function call specified
	private IEnumerator WaitAndDo(float time,DelayedMethod method)
	{
		// WaitForSeconds uses scaled time, so while Time.timeScale is 0 during a pause, pending
		// countdown steps and timer ticks wait.
		yield return new WaitForSeconds(time);
		method();
	}
	
	public void UnPause()
	{
		// Has no effect before the race starts, so the countdown cannot be skipped.
		if(isStarted)
		{
			player.Pause(false);
			enemy1.Pause(false);
			enemy2.Pause(false);
			enemy3.Pause(false);
		}
	}
	
	public void Pause()
	{
		player.Pause(true);
		enemy1.Pause(true);
		enemy2.Pause(true);
		enemy3.Pause(true);
	}
	
	
	public void Finish()
	{
		//check for best time on stage
		int bestime;
		// Reads the best time from PlayerPrefs again rather than using the bestTime field.
		if (PlayerPrefs.HasKey("BestTime"+PlayerPrefs.GetInt("Stage")))
		{
			bestime=PlayerPrefs.GetInt("BestTime"+PlayerPrefs.GetInt("Stage"));
		} else
		{
			bestime=99900;
		}
		//is this a race,
		if(isRace)
		{
			PlayerPrefs.SetInt("Position",PlayerPos);
			PlayerPrefs.SetInt("Time",time);
			//did we win
			if(posManager.win)
			{
				//finished last level	
				if (PlayerPrefs.GetInt("Stage")==3)
				{
					// Outcome codes: 5 is a win on stage 3, 4 is any other win and 3 is a loss.
					// The solo branch uses 1 for a new record and 2 otherwise.
					PlayerPrefs.SetInt("Outcome",5);
				}
				//finished level
				else
				{
					PlayerPrefs.SetInt("Outcome",4);
				}
				
				
			}
			else
			{
				PlayerPrefs.SetInt("Outcome",3);
			}
			
		}
		//not a race play best time
		else
		{
			PlayerPrefs.SetInt("Time",time);
			PlayerPrefs.SetInt("Position", 0);
			// new best time!
			if(time<bestime)
			{
				PlayerPrefs.SetInt("Outcome",1);
				PlayerPrefs.SetInt("BestTime"+PlayerPrefs.GetInt("Stage"),time);
			}
			else
			{
				PlayerPrefs.SetInt("Outcome",2);
			}
		}
		Application.LoadLevel("MenuScene");
	}
	
	//handles all the clicks
	public override void ClickHandler(string target)
	{
		  
		switch (target)
		{
            case "Pause":
                Debug.Log("Pause");
			
			//pause animation on load
			if(!isStarted)
			{
				// Before the start, iTween.Pause also freezes the countdown number tweens.
				iTween.Pause();
			}
			Time.timeScale=0f;
                NGUITools.SetActive(pausePanel , true);
				player.Pause(true);
			enemy1.Pause(true);
			enemy2.Pause(true);
			enemy3.Pause(true);
                break;
            case "Exit":
                Debug.Log("Exit");
                // Time.timeScale is global and persists across scene loads, so it is restored
                // before leaving.
                Time.timeScale=1f;
                Application.LoadLevel("MenuScene");
                NGUITools.SetActive(pausePanel , false);
				player.Pause(false);
			enemy1.Pause(false);
			enemy2.Pause(false);
			enemy3.Pause(false);
                break;
			case "Reset":
                Debug.Log("Reset");
				Time.timeScale=1f;
                //sets outcome to 0, so there is no info for the menu to display
				PlayerPrefs.SetInt("Outcome",0);
				// Reloads the current scene to restart the stage.
				Application.LoadLevel(Application.loadedLevelName);
                NGUITools.SetActive(pausePanel , false);
				player.Pause(false);
			enemy1.Pause(false);
			enemy2.Pause(false);
			enemy3.Pause(false);
                break;
			case "Back":
			
			//start the GUI animation again
			if(!isStarted)
			{
				iTween.Resume();
			}
			
			Time.timeScale=1f;
                Debug.Log("Back");
                NGUITools.SetActive(pausePanel , false);
			//seems one cannot pause twice in a row on the car, so only pause if the game has not started yet
				if(isStarted)
				{
					player.Pause(false);
					enemy1.Pause(false);
					enemy2.Pause(false);
					enemy3.Pause(false);
				}
                break;
			case "SoundSwitch":
				Debug.Log ("SoundSwitch");
				// Toggles the sound and updates the label to match the new state.
				if(ScoreAndMusicManager.Instance.isSoundsOn()==false)
				{
					soundSwitch.text="ON";
					ScoreAndMusicManager.Instance.SetVolume(true);
				}
				else
				{
					soundSwitch.text="OFF";
					ScoreAndMusicManager.Instance.SetVolume(false);
				}
				break;
			//no match..
           default:
                break;
        }

	}
	
	//sets the speed text
	public void SetSpeedText()
	{
        // Converts m/s to km/h (times 3.6), then scales by 0.75, so 20 m/s shows 54.
        double speed =  Math.Round((avatar.rigidbody.velocity.magnitude*3.6)*0.75);
		speedText.text = speed +"";
	}
	
	//sets the time text
	public void SetTimeText(int sec)
	{
	    // Example: 75 seconds gives 01 and 15 and shows "01'15\"".
	    int seconds = Math.Abs(sec%60);
		int minutes = Math.Abs((sec / 60) % 60);
		string minuteString = minutes.ToString();
		string secondString = seconds.ToString();
        if(minutes<10) {minuteString="0"+minuteString;}
        if(seconds<10) {secondString="0"+secondString;}
        timeText.text = minuteString+"'"+secondString+"\"";
    }
	
	//retrives the players stading, as an int from the position of the player in racers list in racepositionhandler
	public int GetPlayerStanding(RacePositionHandler posHandler , List<RacePositionHandler> racers)
	{
		// The player's index in the racers list is the standing. If the player is not found, the
		// result is 0, the same as first place.
		for (int i = 0 ; i < racers.Count; i++)
		{
			if(racers[i].Equals(posHandler))
			{
				return i;
			}
		}
		return 0;
		
	}
	//sets the players standing on screen, 1:a, 2:nd, 3:rd or 4:th
    public void SetPlayerStandingText(int index)
	{
		// Index 0 maps to "1", 1 to "2" and 2 to "3". Any other value, including a negative one,
		// shows "4". The second label is set to "o" in every case.
		if (index==0)
		{
			standingText.text="1";
			standingText2.text="o";
		}else if(index==1)
		{
			standingText.text="2";
			standingText2.text="o";
		}
		else if(index==2)
		{
			standingText.text="3";
			standingText2.text="o";
		}
		else
		{
			standingText.text="4";
			standingText2.text="o";
		}
			

    }




}
