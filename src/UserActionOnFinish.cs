/// <summary>
/// What the player can choose when a level ends; the tests use all six.
/// </summary>
public enum UserActionOnFinish
{
    Nothing,
    NextLevel,
    PlayBonusAgain,
    TryAgain,
    Exit,
    CompleteSeason
}
