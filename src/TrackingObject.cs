/*
 * An object registers itself in a shared TrackingList asset while it is enabled and unregisters
 * when disabled, so the list holds only active objects. Target falls back to the object's own
 * transform when no tracking transform is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Patterns.RangedFloat;
using Patterns;
using Patterns.Portable.Singletons;
using Patterns.Modularity.ScriptableModularSystem;

[CreateAssetMenu(menuName = "ScriptableObjects/StaticLists/TrackingList")]
public class TrackingList : ScriptableList<TrackingObject>
{

}

public class TrackingObject : MonoBehaviour
{ 
    public TrackingList _trackingList;
    public Sprite Sprite;
    [SerializeField] protected Transform _trackingTransform;
    /// <summary>
    /// Uses the assigned transform if present, otherwise this object's own transform.
    /// </summary>
    public Transform Target => (_trackingTransform) ? _trackingTransform : transform;
    public Vector3 Size;

    protected virtual void OnEnable()
    {
        if(_trackingList)
        {
            _trackingList.Register(this);
        }
    }

    protected virtual void OnDisable()
    {
        if(_trackingList)
        {
            _trackingList.Unregister(this);
        }
    }
}
