/*
 * Drives the menu buttons of each scene and checks which scene becomes active and what the saved
 * prefs, time scale and windows become. Each test loads a scene, sets the prefs a button reads,
 * presses the button through the EventSystem's buttonsController and reads the results back.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void PauseStopsTimeAndCloseResumes()
    {
        Load("lvl0");
        // Pausing stops time by setting the time scale to 0; closing the menu sets it back to 1.
        Buttons.openPauseMenu();
        Assert.Equal(0, Time.timeScale);
        Assert.True(panelsController._instance.pauseMenu.activeSelf);
        Buttons.closePauseMenu();
        Assert.Equal(1, Time.timeScale);
        Assert.False(panelsController._instance.pauseMenu.activeSelf);
    }

    [Fact]
    public void ContinueAfterAnEnd()
    {
        // Outside a tournament, continuing leaves for tournament selection and clears the game
        // score.
        Load("lvl2");
        PlayerPrefs.SetInt("_gamePlayerScore", 5);
        Buttons.openPauseMenu();
        Buttons.continuerGame();
        Assert.Equal("tournament_select", Active);
        Assert.Equal(0, PlayerPrefs.GetInt("_gamePlayerScore"));
        Assert.Equal(1, Time.timeScale);

        // In a running tournament with a target of 13, a side at 12 keeps playing the level, while
        // a side reaching 13 ends it, goes to the pillars scene and clears the score. Each side is
        // checked in turn.
        PlayerPrefs.SetInt("isTournamentRunning", 1);
        PlayerPrefs.SetInt("tournamentScore", 13);
        foreach (string side in new[] { "_gamePlayerScore", "_gameCPUScore" })
        {
            Load("lvl2");
            PlayerPrefs.SetInt(side, 12);
            Buttons.continuerGame();
            Assert.Equal("lvl2", Active);
            Assert.Equal(12, PlayerPrefs.GetInt(side));
            Host.Frame();
            PlayerPrefs.SetInt(side, 13);
            Buttons.continuerGame();
            Assert.Equal("pillars", Active);
            Assert.Equal(0, PlayerPrefs.GetInt(side));
        }
    }

    [Fact]
    public void RestartClearsScoresAndReplaysTheLevel()
    {
        Load("lvl3");
        PlayerPrefs.SetInt("_gameCPUScore", 7);
        Buttons.restartGame();
        Assert.Equal("lvl3", Active);
        Assert.Equal(0, PlayerPrefs.GetInt("_gameCPUScore"));
    }

    [Fact]
    public void NavigationButtons()
    {
        (Action<buttonsController> press, string from, string to)[] moves =
        {
            (b => b.goToPillars(), "lvl1", "pillars"),
            (b => b.goToMainMenu(), "pillars", "main"),
            (b => b._mainPlayButton(), "main", "main"),
            (b => b.loadMainMenu(), "main", "tournament_select"),
            (b => b.backToMainFromTournament(), "tournament_select", "main"),
            (b => b.backToTournamentFromCharacterSelect(), "character_select", "tournament_select"),
        };
        // With a tournament running, the main play button goes to the pillars scene instead.
        PlayerPrefs.SetInt("isTournamentRunning", 1);
        Load("main");
        Buttons._mainPlayButton();
        Assert.Equal("pillars", Active);
        PlayerPrefs.SetInt("isTournamentRunning", 0);
        foreach (var move in moves)
        {
            Load(move.from);
            move.press(Buttons);
            Assert.Equal(move.to, Active);
        }
        PlayerPrefs.SetInt("_levelSelected", 3);
        Load("character_select");
        Buttons._playAfterCharSelection();
        Assert.Equal("lvl3", Active);
    }

    [Fact]
    public void TournamentEntryTakesTheFeeOnlyWhenCashCoversIt()
    {
        Action<buttonsController>[] entries = { b => b.lvl0Selected(), b => b.lvl1Selected(), b => b.lvl2Selected(), b => b.lvl3Selected(), b => b.lvl4Selected() };
        for (int level = 0; level < entries.Length; level++)
        {
            Load("tournament_select");
            // Cash set to exactly the level's entry fee must buy entry and leave 0 cash.
            PlayerPrefs.SetInt("_cash", tournamentData._instance.tournament[level].entranceFee);
            entries[level](Buttons);
            Assert.Equal("character_select", Active);
            Assert.Equal(0, PlayerPrefs.GetInt("_cash"));
            Assert.Equal(level, PlayerPrefs.GetInt("_levelSelected"));
            Assert.Equal(1, PlayerPrefs.GetInt("isTournamentRunning"));
        }
        Load("tournament_select");
        // The test expects 499 to fall short of the last level's fee: cash stays the same, and the
        // alert and the in-app store open.
        PlayerPrefs.SetInt("_cash", 499);
        Buttons.lvl4Selected();
        Assert.Equal(499, PlayerPrefs.GetInt("_cash"));
        Assert.True(tournamentGameManager.alertWindow.activeSelf);
        Assert.True(GameObject.Find("Canvas/inAppStore").GetComponent<Animator>().GetBool("open"));
    }

    [Fact]
    public void CloseAlertHidesTheAlertOfEitherScene()
    {
        Load("tournament_select");
        // The constructor cleared the prefs, so there is no cash and the entry raises the alert
        // that the close button then hides.
        Buttons.lvl1Selected();
        Buttons.closeAlertPlayerSelect();
        Assert.False(tournamentGameManager.alertWindow.activeSelf);
        Load("character_select");
        characterSelectController.alertWindow.SetActive(true);
        Buttons.closeAlertPlayerSelect();
        Assert.False(characterSelectController.alertWindow.activeSelf);
    }

    [Fact]
    public void InAppStoreOpensAndClosesOverTheLogo()
    {
        Load("main");
        Animator store = GameObject.Find("Canvas/inAppStore").GetComponent<Animator>();
        GameObject logo = GameObject.Find("Canvas/LogoPanel");
        Buttons.openInAppStore();
        Assert.True(store.GetBool("open"));
        // Opening the store shrinks the logo to zero scale; closing restores unit scale.
        Assert.Equal(Vector3.zero, logo.transform.localScale);
        Buttons.closeInAppStore();
        Assert.False(store.GetBool("open"));
        Assert.Equal(new Vector3(1, 1, 1), logo.transform.localScale);
    }

    [Fact]
    public void RatingPromptIsRecordedAndOpensTheStorePage()
    {
        Load("tournament_select");
        Assert.True(tournamentGameManager.ratingWindow.activeSelf);
        // The URL opening is only seen as console output, so the console is captured around the
        // press and restored afterwards.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        Buttons.openRatingPage();
        Console.SetOut(console);
        Assert.StartsWith("OpenURL https://", printed.ToString());
        Assert.False(tournamentGameManager.ratingWindow.activeSelf);
        // Rating is remembered, so a reload no longer shows the prompt.
        Load("tournament_select");
        Assert.False(tournamentGameManager.ratingWindow.activeSelf);

        // Resetting the flag brings the prompt back, and closing it also records the game as
        // rated.
        PlayerPrefs.SetInt("haveRatedGame", 0);
        Load("tournament_select");
        Buttons.closeRatingWindow();
        Assert.Equal(1, PlayerPrefs.GetInt("haveRatedGame"));
        Assert.False(tournamentGameManager.ratingWindow.activeSelf);
    }
}
