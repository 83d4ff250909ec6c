using UnityEngine;
using System.Linq;

public static class GExtension
{
    /// <summary>
    /// Returns every descendant, not just direct children, and excludes self; inactive ones are
    /// included only when includeInactive is true.
    /// </summary>
    public static GameObject[] GetChildren(this GameObject self, bool includeInactive = false)
    {
        return self.GetComponentsInChildren<Transform>(includeInactive)
            .Where( c => c != self.transform )
            .Select( c => c.gameObject )
            .ToArray();
    }

    /// <summary>
    /// A missing child is logged but still returned as null.
    /// </summary>
    public static Transform SafeFindChild(Transform t, string text)
    {
        Transform c = t.FindChild(text);
        if( c == null ) Debug.LogError("Expected to find child of " + t.gameObject.name + " but found none", c);
        return c;
    }
}
