/*
 * Keeps an ordered list of handlers for each message type and, when that type is dispatched, calls
 * each handler's OnEvent with the type and the data. One shared instance is reached through
 * GetInstance. Listeners are added by type and removed either by type or by handler.
 */
using System.Collections.Generic;
using Brinofen;
using UnityEngine;

/// <summary>
/// The match's inside message dispatcher: listeners by message type, each called with OnEvent(type, data).
/// </summary>
public class EventManager : EventMachine<IEventHandler>
{
    private static readonly EventManager instance = new EventManager();

    private readonly Dictionary<string, List<IEventHandler>> dicHandler = new Dictionary<string, List<IEventHandler>>();

    public static EventManager GetInstance()
    {
        return instance;
    }

    public void AddEventListener(string type, IEventHandler listher)
    {
        if (!dicHandler.ContainsKey(type))
        {
            dicHandler.Add(type, new List<IEventHandler>());
        }
        dicHandler[type].Add(listher);
    }

    public void RemoveEventListener(string type)
    {
        dicHandler.Remove(type);
    }

    public void RemoveEventListener(IEventHandler listener)
    {
        // Removes one occurrence of the handler from each type's list. Emptied lists stay as keys,
        // so dispatching such a type calls nobody and logs nothing.
        foreach (List<IEventHandler> list in dicHandler.Values)
        {
            list.Remove(listener);
        }
    }

    public void ClearEventListener()
    {
        dicHandler.Clear();
    }

    public void DispachEvent(string type, object data)
    {
        if (!dicHandler.ContainsKey(type))
        {
            Debug.Log("Did not add any IEventHandler of " + type + " in EventManager!");
            return;
        }
        // Loops over a copy, so a handler that adds or removes listeners inside OnEvent does not
        // break this loop.
        foreach (IEventHandler handler in new List<IEventHandler>(dicHandler[type]))
        {
            handler.OnEvent(type, data);
        }
    }
}
