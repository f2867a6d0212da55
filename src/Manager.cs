/// <summary>
/// Base of the managers on the GameManager object.
/// </summary>
public class Manager : Base
{
}
