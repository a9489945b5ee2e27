/*
 * Debug panel drawn with Unity's immediate-mode GUI. It shows MainGameLogic state, drives the game
 * with buttons and runs a coroutine that plays winning games in a loop. Both singletons are
 * fetched in Start, which OnGUI relies on. The buttons call GameStart, RegisterWin, RegisterLoss
 * and GetWordIdForGuess directly, so they must be pressed in the order those methods require.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLogicTest : MonoBehaviour
{
    private MainGameLogic gameLogic;
    private int currentWordId;
    private string currentWordStr;

    private int simIteration;
    private int simWordId;
    private string simWordStr;

    private AchievementManager ach;

	// Use this for initialization
	void Start () {
	    gameLogic = MainGameLogic.Instance;
        ach = AchievementManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {

	}

    private void OnGUI()
    {
        GUILayout.Label("Is game started: " + gameLogic.IsGameRunning);
        GUILayout.Label("Is game paused: " + gameLogic.IsGamePaused);
        GUILayout.Label("Current word id: " + currentWordId);
        GUILayout.Label("Current word str: " + currentWordStr);
        GUILayout.Label("Current rank: " + gameLogic.GetCurrentRank());

        // Picks a new word but does not start a game. Start game must be pressed before Win or
        // Lose, which throw otherwise.
        if (GUILayout.Button("Get word id"))
        {
            currentWordId = gameLogic.GetWordIdForGuess();
            currentWordStr = gameLogic.GetWordById(currentWordId);
        }

        if (GUILayout.Button("Start game"))
        {
            gameLogic.GameStart();
        }

        if (GUILayout.Button("Lose game"))
        {
            gameLogic.RegisterLoss(currentWordId);
        }

        // Random.Range with ints excludes the upper bound, so the score is 0 to 999. Winning the
        // same word twice throws, because RegisterWin rejects ids that are already unlocked.
        if (GUILayout.Button("Win game"))
        {
            gameLogic.RegisterWin(currentWordId, UnityEngine.Random.Range(0, 1000));
        }

        GUILayout.Space(20);


        if (GUILayout.Button("Reset progress"))
        {
            GameData.Instnace.ResetProgress();
        }

        if (GUILayout.Button("Simulate winning gameplay until all the words"))
        {
            simulateWinningGameplay();
        }

        GUILayout.Label("Sim iteration:" + simIteration);
        GUILayout.Label("Sim word string:" + simWordStr);
        GUILayout.Label("Sim word id:" + simWordId);

        GUILayout.Label("Sim current score: " + gameLogic.GetCurrentScore());
        GUILayout.Label("Sim guessed words: " + gameLogic.GetGuessedWords());
    }

    private void simulateWinningGameplay()
    {
        this.StartCoroutine(doAllWinSimulation());
    }

    private IEnumerator doAllWinSimulation()
    {
        simIteration = 0;
        // Loops until 199 words are guessed. Each pass starts a game, waits 0.1 s, wins the chosen
        // word, then waits again.
        while (gameLogic.GetGuessedWords() < 199)
        {
            simWordId = gameLogic.GetWordIdForGuess();
            simWordStr = gameLogic.GetWordById(simWordId);

            gameLogic.GameStart();
            var stat = wordStats(simWordStr);
            foreach (var sC in stat.Keys)
            {
                // Only the first ConfirmLetter call per game is counted, so only one letter
                // occurring three or more times reaches the achievement check.
                if(stat[sC] > 2)
                    gameLogic.ConfirmLetter(simWordId, sC);
            }
            

            yield return new WaitForSeconds(0.1f);
            gameLogic.RegisterWin(simWordId, UnityEngine.Random.Range(0, 10000));
            yield return new WaitForSeconds(0.1f);
            simIteration++;
        }
    }

    private Dictionary<char, int> wordStats(string word)
    {
        var stat = new Dictionary<char, int>();
        // Reads simWordStr, which the loop has just set to the same word that is passed in.
        var charArray = simWordStr.ToCharArray();
        foreach (var C in charArray)
        {
            if (stat.ContainsKey(C))
            {
                stat[C]++;
            }
            else
            {
                stat.Add(C, 1);
            }
        }
        return stat;
    }


   
}
