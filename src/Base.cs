using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the views and managers: the facade and message registration.
/// </summary>
public class Base : MonoBehaviour
{
	protected AppFacade facade
	{
		get { return AppFacade.Instance; }
	}

	protected void RegisterMessage(IView view, List<string> messages)
	{
		facade.RegisterMessage(view, messages);
	}

	protected void RemoveMessage(IView view, List<string> messages)
	{
		facade.RemoveMessage(view, messages);
	}
}
