/*
 * Holds an event name; the parameterless constructor leaves it null until Name is set.
 */
using UnityEngine;

public class GameEvent
{
    protected string name;
    
    public GameEvent()
    {
    }
    
    public GameEvent(string name)
    {
        this.name = name;
    }
    
    public string Name
    {
        get
        {
            return this.name;
        }
        
        set
        {
            this.name = value;
        }
    }
}
