/// <summary>
/// A catalogue node (chapter, lesson, knowledge point): its id, name and whether it is free.
/// </summary>
public interface IDataInterface
{
    int ID { get; }
    string NAME { get; }
    bool FREE { get; }
}
