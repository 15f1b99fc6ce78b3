/*
 * Records which of five unit classes the local player has as public flags and lets listeners
 * subscribe to a change event. Setting, adding or clearing flags raises nothing, so Refresh has to
 * be called afterwards to notify subscribers.
 */
using UnityEngine;

public class LocalPlayerUnitClass : MonoBehaviour
{
    public bool hasWarrior = false;
    public bool hasMage = false;
    public bool hasRogue = false;
    public bool hasGuardian = false;
    public bool hasRanger = false;

    /// <summary>
    /// Created in Awake, so Subscribe, Unsubscribe and Refresh depend on Awake having run.
    /// </summary>
    EventCBC notifier;

    void Awake()
    {
        notifier = gameObject.AddComponentAsChild<EventCBC>();
    }

    public void Subscribe(System.Action onClassChange)
    {
        notifier.Subscribe(onClassChange);
    }

    public void Unsubscribe(System.Action onClassChange)
    {
        notifier.Unsubscribe(onClassChange);
    }

    /// <summary>
    /// The Wizard class maps to hasMage; any class outside the five reads as false.
    /// </summary>
    public bool HasClass(UnitConstants.UnitClass checkClass)
    {
        switch (checkClass) {
            case UnitConstants.UnitClass.Warrior: return hasWarrior;
            case UnitConstants.UnitClass.Wizard: return hasMage;
            case UnitConstants.UnitClass.Rogue: return hasRogue;
            case UnitConstants.UnitClass.Guardian: return hasGuardian;
            case UnitConstants.UnitClass.Ranger: return hasRanger;
        }
        return false;
    }

    /// <summary>
    /// Classes outside the five are ignored.
    /// </summary>
    public void SetClass(UnitConstants.UnitClass classAdd, bool enable)
    {
        switch (classAdd) {
            case UnitConstants.UnitClass.Warrior: hasWarrior = enable; break;
            case UnitConstants.UnitClass.Wizard: hasMage = enable; break;
            case UnitConstants.UnitClass.Rogue: hasRogue = enable; break;
            case UnitConstants.UnitClass.Guardian: hasGuardian = enable; break;
            case UnitConstants.UnitClass.Ranger: hasRanger = enable; break;
        }
    }

    public void AddClass(UnitConstants.UnitClass classAdd)
    {
        SetClass(classAdd, true);
    }

    public void Clear()
    {
        hasWarrior = false;
        hasMage = false;
        hasRogue = false;
        hasGuardian = false;
        hasRanger = false;
    }

    public void Refresh()
    {
        notifier.RaiseEvent();
    }
}
