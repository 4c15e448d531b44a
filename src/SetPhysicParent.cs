/*
 * Editor command that drops this object onto the first surface below it on the given physics layer
 * and parents it to that surface.
 */
using UnityEngine;

public class SetPhysicParent : MonoBehaviour
{

    public int physicLayer = 31;

    [ContextMenu("Set")]
    void Set()
    {
        // The ray starts 100 units above the object, reaches 1000 units down and ignores triggers;
        // the default layer 31 gives the mask 1 << 31.
        Ray ray = new Ray(transform.position + Vector3.up * 100, -Vector3.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, 1 << physicLayer, QueryTriggerInteraction.Ignore))
        {
            transform.SetParent(hit.transform);
            transform.position = hit.point;
        }
        else
        {
            Debug.LogWarning("Not Found");
        }
    }
}
