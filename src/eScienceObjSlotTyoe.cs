namespace KnowledgeBase
{
    /// <summary>
    /// The stages of the science measuring game, in the order they are played: the piece is laid
    /// along the book, the phonograph, then the blackboard's width and its height.
    /// </summary>
    public enum eScienceObjSlotTyoe
    {
        eBook,
        ePerformancesephphonograph,
        eBlackBoard,
        eBlackBoardHeight,
    }
}
