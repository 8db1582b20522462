/*
 * Abstract base for the pieces of a special event. Init stores the owning SpecialEventItem and
 * then calls OnInit. The lifecycle, save and load hooks do nothing by default, and IsAvailable and
 * IsEventEnd both return true.
 */
using Assets.Scripts.Cutscene;
using System;

[Serializable]
public abstract class EventPart : Node
{
    
    public SpecialEventItem EventItem { get; set; }

    public void Init(SpecialEventItem item)
    {
        // EventItem is set first so that OnInit overrides can use it.
        EventItem = item;
        
        OnInit();
    }
    
    public abstract void OnInit();
    
    public virtual void StartEvent()
    {
        
    }

    public virtual void UpdateEvent()
    {

    }

    public virtual void EndEvent()
    {

    }
    
    public virtual void Save(EventData.SEvent sEvent)
    {
    }

    public virtual void Load(EventData.SEvent sEvent)
    {
    }
    
    public virtual bool IsAvailable
    {
        get {return true;}
    }

    protected virtual void OnDisable()
    {

    }

    public virtual bool IsEventEnd
    {
        get { return true; }
    }
}
