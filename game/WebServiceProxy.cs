/// <summary>
/// The type of PuzzleBank's unused proxy field.
/// </summary>
public class WebServiceProxy
{
}
