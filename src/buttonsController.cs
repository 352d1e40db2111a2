/*
 * Handlers for UI buttons covering pausing, finishing a match, entering tournaments, alerts, the
 * in-app store and the rating panel. They share state only through PlayerPrefs:
 * isTournamentRunning, tournamentID, tournamentCPUID, _levelSelected, the two match scores and
 * _cash carry progress from tournament selection through character selection, the level and back.
 * Start must run before any handler that calls ls, since the field is filled there. Handlers that
 * leave a scene set Time.timeScale back to 1, so a pause made by openPauseMenu does not carry into
 * the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class buttonsController : MonoBehaviour {
	
	private loadScene ls;
	
	void Start () {
		
		// Find returns null if no active object is named EventSystem, and GetComponent returns
		// null without a loadScene; either way later calls through ls throw a
		// NullReferenceException.
		ls = GameObject.Find ("EventSystem").GetComponent<loadScene>();
	}

	
	
	public void closePauseMenu () {
		
		Time.timeScale = 1;
		panelsController._instance.pauseMenu.SetActive(false);
	}
	
	public void openPauseMenu () {
		
		// A timeScale of 0 halts scaled time and physics until closePauseMenu or a navigation
		// handler restores 1.
		Time.timeScale = 0;
		panelsController._instance.pauseMenu.SetActive(true);
	}

	/// <summary>
	/// Runs after a match ends. With no tournament running it clears level and scores and passes
	/// tournament_select to ls; the checks below still run but cannot match, since
	/// isTournamentRunning is 0.
	/// </summary>
	public void continuerGame(){
		Time.timeScale = 1;
		if (PlayerPrefs.GetInt ("isTournamentRunning")==0) {
			PlayerPrefs.SetInt("_levelSelected",0);
			PlayerPrefs.SetInt("_gamePlayerScore",0);
			PlayerPrefs.SetInt("_gameCPUScore",0);
			ls.ls("tournament_select");
		}
		
		
		// Example with tournamentScore 3: player 3 and CPU 1 take this branch; player 1 and CPU 3
		// take the next; player 1 and CPU 1 reach the reload below. The player check comes first,
		// so a player at the target counts as a win.
		if (PlayerPrefs.GetInt ("isTournamentRunning")==1 && PlayerPrefs.GetInt("_gamePlayerScore")>=PlayerPrefs.GetInt("tournamentScore")) {
			// player wins
			PlayerPrefs.SetInt("_gamePlayerScore",0);
			PlayerPrefs.SetInt("_gameCPUScore",0);
			
			ls.ls("pillars");
			
			
		} else if (PlayerPrefs.GetInt ("isTournamentRunning")==1 && PlayerPrefs.GetInt("_gameCPUScore")>=PlayerPrefs.GetInt("tournamentScore")) {
			// cpu wins
			
			PlayerPrefs.SetInt("_gamePlayerScore",0);
			PlayerPrefs.SetInt("_gameCPUScore",0);
			ls.ls("pillars");
			
		} else if (PlayerPrefs.GetInt ("isTournamentRunning")==1 && PlayerPrefs.GetInt("_gamePlayerScore")<PlayerPrefs.GetInt("tournamentScore")) {
			// match continues
	
			
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			
		} else if (PlayerPrefs.GetInt ("isTournamentRunning")==1 && PlayerPrefs.GetInt("_gameCPUScore")<PlayerPrefs.GetInt("tournamentScore")) {
			// tournament is running
	
			
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			
		}

	}

	public void goToPillars(){
		Time.timeScale = 1;
		ls.ls("pillars");
	}

	/// <summary>
	/// Zeroes both scores before reloading so the match starts over, while tournament keys stay as
	/// they are.
	/// </summary>
	public void restartGame(){
		Time.timeScale = 1;
		PlayerPrefs.SetInt("_gamePlayerScore",0);
		PlayerPrefs.SetInt("_gameCPUScore",0);
		
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	
	public void goToMainMenu(){
		Time.timeScale = 1;
		ls.ls("main");
	}

	/// <summary>
	/// Clears every tournament key, not only scores, so the next entry starts from a fresh state.
	/// </summary>
	public void loadMainMenu(){
		Time.timeScale = 1;
		PlayerPrefs.SetInt("_levelSelected",0);
		PlayerPrefs.SetInt("tournamentCPUID",0);
		PlayerPrefs.SetInt("isTournamentRunning",0);
		PlayerPrefs.SetInt("_gamePlayerScore",0);
		PlayerPrefs.SetInt("_gameCPUScore",0);
		ls.ls("tournament_select");
	}

	public void _mainPlayButton(){
		Time.timeScale = 1;
		if (PlayerPrefs.GetInt ("isTournamentRunning")==1) {
			ls.ls("pillars");
		}
	}

	public void _playAfterCharSelection(){
		Time.timeScale = 1;
		// Builds the name from _levelSelected, stored earlier by a lvlNSelected handler; for
		// example, 2 gives "lvl2".
		ls.ls("lvl"+PlayerPrefs.GetInt("_levelSelected"));
	}


	/// <summary>
	/// Tournament 0 reads no fee from tournamentData and leaves _cash unchanged.
	/// </summary>
	public void lvl0Selected(){
		PlayerPrefs.SetInt("_levelSelected",0);
		PlayerPrefs.SetInt("isTournamentRunning",1);
		PlayerPrefs.SetInt("tournamentID",0);
		PlayerPrefs.SetInt("tournamentCPUID",0);

		ls.ls("character_select");

	}

	public void lvl1Selected(){


		// The fee comes from index 1 of tournamentData's tournament array. Example: _cash 500 with
		// fee 200 passes and stores 300; _cash 150 fails and opens the alert. Cash equal to the
		// fee is enough.
		if (PlayerPrefs.GetInt("_cash")>=tournamentData._instance.tournament[1].entranceFee) {
			PlayerPrefs.SetInt("_cash",PlayerPrefs.GetInt("_cash")-tournamentData._instance.tournament[1].entranceFee);
			
			
			PlayerPrefs.SetInt("_levelSelected",1);
			PlayerPrefs.SetInt("tournamentID",1);
			PlayerPrefs.SetInt("tournamentCPUID",0);
			PlayerPrefs.SetInt("isTournamentRunning",1);
			ls.ls("character_select");
			
		} else {
			// alert popup, not enought cash
			tournamentGameManager.alertWindow.SetActive(true);
			if(GameObject.Find("Canvas/inAppStore") != null){
				GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
				IAppStore.GetComponent<Animator>().enabled = true;
				IAppStore .GetComponent<Animator>().SetBool("open", true);
			}
			

		}



	}
	
	/// <summary>
	/// Same steps as lvl1Selected with index 2; lvl4Selected needs the tournament array to hold at
	/// least five entries.
	/// </summary>
	public void lvl2Selected(){

		if (PlayerPrefs.GetInt("_cash")>=tournamentData._instance.tournament[2].entranceFee) {
			PlayerPrefs.SetInt("_cash",PlayerPrefs.GetInt("_cash")-tournamentData._instance.tournament[2].entranceFee);
			
			
			PlayerPrefs.SetInt("_levelSelected",2);
			PlayerPrefs.SetInt("tournamentID",2);
			PlayerPrefs.SetInt("tournamentCPUID",0);
			PlayerPrefs.SetInt("isTournamentRunning",1);
			ls.ls("character_select");
			
		} else {
			// alert popup, not enought cash
			tournamentGameManager.alertWindow.SetActive(true);
			if(GameObject.Find("Canvas/inAppStore") != null){
				GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
				IAppStore.GetComponent<Animator>().enabled = true;
				IAppStore .GetComponent<Animator>().SetBool("open", true);
			}
			
		}

	}

	
	public void lvl3Selected(){


		if (PlayerPrefs.GetInt("_cash")>=tournamentData._instance.tournament[3].entranceFee) {
			PlayerPrefs.SetInt("_cash",PlayerPrefs.GetInt("_cash")-tournamentData._instance.tournament[3].entranceFee);
			
			
			PlayerPrefs.SetInt("_levelSelected",3);
			PlayerPrefs.SetInt("tournamentID",3);
			PlayerPrefs.SetInt("tournamentCPUID",0);
			PlayerPrefs.SetInt("isTournamentRunning",1);
			ls.ls("character_select");
			
		} else {
			// alert popup, not enought cash
			tournamentGameManager.alertWindow.SetActive(true);
			if(GameObject.Find("Canvas/inAppStore") != null){
				GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
				IAppStore.GetComponent<Animator>().enabled = true;
				IAppStore .GetComponent<Animator>().SetBool("open", true);
			}
			
		}
	}
	
	public void lvl4Selected(){


		if (PlayerPrefs.GetInt("_cash")>=tournamentData._instance.tournament[4].entranceFee) {
			PlayerPrefs.SetInt("_cash",PlayerPrefs.GetInt("_cash")-tournamentData._instance.tournament[4].entranceFee);
			
			
			PlayerPrefs.SetInt("_levelSelected",4);
			PlayerPrefs.SetInt("tournamentID",4);
			PlayerPrefs.SetInt("tournamentCPUID",0);
			PlayerPrefs.SetInt("isTournamentRunning",1);
			ls.ls("character_select");
			
		} else {
			// alert popup, not enought cash
			tournamentGameManager.alertWindow.SetActive(true);
			if(GameObject.Find("Canvas/inAppStore") != null){
				GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
				IAppStore.GetComponent<Animator>().enabled = true;
				IAppStore .GetComponent<Animator>().SetBool("open", true);
			}
			
		}

	}
	
	
	
	public void closeAlertPlayerSelect(){
		// Each static window is checked on its own, so the handler works whichever of the two is
		// set.
		if (characterSelectController.alertWindow != null) {
			characterSelectController.alertWindow.SetActive(false);
		}

		if (tournamentGameManager.alertWindow != null) {
			tournamentGameManager.alertWindow.SetActive(false);
		}
	}


	public void openInAppStore(){
		if (GameObject.Find("Canvas/inAppStore")!=null) {
			if (GameObject.Find("Canvas/LogoPanel")!=null) {
				GameObject logo = GameObject.Find("Canvas/LogoPanel");
				// LogoPanel is scaled to zero rather than deactivated, because GameObject.Find
				// only returns active objects and closeInAppStore must still find it to restore
				// the scale.
				logo.GetComponent<Transform>().localScale = Vector3.zero;
			}
			
			GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
			IAppStore.GetComponent<Animator>().enabled = true;
			IAppStore .GetComponent<Animator>().SetBool("open", true);
		}

	}

	
	public void closeInAppStore(){

		if (GameObject.Find("Canvas/inAppStore")!=null) {

			if (GameObject.Find("Canvas/LogoPanel")!=null) {
				GameObject logo = GameObject.Find("Canvas/LogoPanel");
				logo.GetComponent<Transform>().localScale = new Vector3(1,1,1);
			}

			GameObject IAppStore = GameObject.Find("Canvas/inAppStore");
			// Only the open flag is cleared; the Animator stays enabled as openInAppStore left it.
			IAppStore .GetComponent<Animator>().SetBool("open", false);
		}
	}




	
	
	public void backToMainFromTournament(){
		ls.ls("main");
		
	}
	
	public void backToTournamentFromCharacterSelect(){
		ls.ls("tournament_select");
		
	}


	public void closeRatingWindow(){
		// Both rating handlers set haveRatedGame to 1 whether the player rates or dismisses, and
		// do nothing if ratePanel is not active.
		if (GameObject.Find("Canvas/ratePanel")!=null) {
			PlayerPrefs.SetInt("haveRatedGame",1);
			tournamentGameManager.ratingWindow.SetActive(false);
			
		}
	}

	public void openRatingPage(){
		if (GameObject.Find("Canvas/ratePanel")!=null) {
			PlayerPrefs.SetInt("haveRatedGame",1);
			tournamentGameManager.ratingWindow.SetActive(false);
			// Application.OpenURL hands the store page address to the platform to open outside the
			// game.
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.bouleschampion");
		}
	}



}
