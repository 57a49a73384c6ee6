/// <summary>
/// Defines the objects which can be streamed.
/// </summary>
public interface IStreamedObject
{
    /// <summary>
    /// Hides this instance of the streamed object.
    /// </summary>
    void hide();

    /// <summary>
    /// Shows this instance of the streamed object.
    /// </summary>
    void show();
}
