/// <summary>
/// A named message with its body, as the facade hands it to views.
/// </summary>
public interface IMessage
{
	string Name { get; }
	object Body { get; }
}

public class Message : IMessage
{
	public Message(string name, object body)
	{
		Name = name;
		Body = body;
	}

	public string Name { get; private set; }
	public object Body { get; private set; }
}
