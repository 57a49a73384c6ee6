/// <summary>
/// Lets an object be handed the IDataSaver it should persist its values through.
/// </summary>
public interface IDataComposite
{
    void setDataSaver(IDataSaver saver);
}
