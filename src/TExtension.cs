/*
 * Transform extensions that replace one world-space position axis and keep the other two. Each
 * builds a new Vector3 because Transform.position returns a copy that cannot be edited in place.
 */
using UnityEngine;

public static class TExtension
{
    public static void SetX( this Transform transform, float x ) {
        Vector3 pos = new Vector3( x, transform.position.y, transform.position.z );
        transform.position = pos;
    }

    public static void SetY( this Transform transform, float y ) {
        Vector3 pos = new Vector3( transform.position.x, y, transform.position.z );
        transform.position = pos;
    }

    public static void SetZ( this Transform transform, float z ) {
        Vector3 pos = new Vector3( transform.position.x, transform.position.y, z );
        transform.position = pos;
    }
}
