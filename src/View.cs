public interface IView
{
	void OnMessage(IMessage message);
}

/// <summary>
/// A view receives the messages it registers for through the facade.
/// </summary>
public class View : Base, IView
{
	public virtual void OnMessage(IMessage message)
	{
	}
}
