/*
 * Extension helpers for components: one collects the descendant GameObjects of a component, and
 * the other fetches a component and logs an error when it is absent.
 */
using UnityEngine;
using System.Linq;

public static class CExtension
{
    public static GameObject[] GetChildren(this Component self, bool includeInactive = false)
    {
        // GetComponentsInChildren also returns the component's own transform, so it is filtered
        // out to leave only descendants.
        return self.GetComponentsInChildren<Transform>(includeInactive)
            .Where( c => c != self.transform )
            .Select( c => c.gameObject )
            .ToArray();
    }
    public static T GetSafeComponent<T>(this GameObject obj) where T : MonoBehaviour
    {
        T comp = obj.GetComponent<T>();
        if( comp == null ) Debug.LogError("Expected to find component of type " + typeof(T) + " but found none", obj);
        return comp;
    }

}
