/// <summary>
/// Stages of one discussion round: question, answer, pause before the next, done.
/// </summary>
public enum eSCDiscussStage
{
    eQuestion,
    eAnswer,
    eNext,
    eFinish,
}
