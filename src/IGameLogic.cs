/// <summary>
/// The game rules that the game scene plays through.
/// </summary>
public interface IGameLogic
{
    void GameStart();
    int GetWordIdForGuess();
    string GetWordById(int id);
    bool ConfirmLetter(int wordId, char letter);
    void RegisterWin(int wordId, int score);
    void RegisterLoss(int wordId);
    bool IsAllWordsAreGuessed();
    int GetCurrentScore();
    int GetGuessedWords();
}
