using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A box-shaped area of the level (size, centred on this object) registered under its areaType,
/// e.g. "Spawner", so enemies can find the areas of a type and pick points in them. Areas lie on
/// the ground: the tests and points use the box's width and depth at this object's height.
/// </summary>
public class AreaMarker : MonoBehaviour
{
    /// <summary>Every live area by type; null until the first area registers.</summary>
    public static Dictionary<string, List<AreaMarker>> areaMarkerDictionary;

    public string areaType;
    public Vector3 size = new Vector3(10f, 2f, 10f);

    void Awake()
    {
        SetUp();
    }

    void OnDestroy()
    {
        List<AreaMarker> areas;
        if (areaMarkerDictionary != null && areaType != null && areaMarkerDictionary.TryGetValue(areaType, out areas))
            areas.Remove(this);
    }

    /// <summary>
    /// Registers the area under its areaType; subclasses set the type before calling this.
    /// </summary>
    protected virtual void SetUp()
    {
        if (areaType == null)
            areaType = string.Empty;
        if (areaMarkerDictionary == null)
            areaMarkerDictionary = new Dictionary<string, List<AreaMarker>>();

        List<AreaMarker> areas;
        if (!areaMarkerDictionary.TryGetValue(areaType, out areas))
        {
            areas = new List<AreaMarker>();
            areaMarkerDictionary.Add(areaType, areas);
        }
        // Areas left over from an unloaded scene are dropped here.
        areas.RemoveAll(a => a == null);
        if (!areas.Contains(this))
            areas.Add(this);
    }

    /// <summary>
    /// True when the point lies within the area's width and depth, at any height.
    /// </summary>
    public bool PointInBounds(Vector3 point)
    {
        Vector3 half = HalfSize();
        Vector3 centre = transform.position;
        return Mathf.Abs(point.x - centre.x) <= half.x && Mathf.Abs(point.z - centre.z) <= half.z;
    }

    /// <summary>
    /// A random point of the area's width and depth, at the area's height.
    /// </summary>
    public Vector3 RandomPointInBounds()
    {
        Vector3 half = HalfSize();
        Vector3 centre = transform.position;
        return new Vector3(
            centre.x + Random.Range(-half.x, half.x),
            centre.y,
            centre.z + Random.Range(-half.z, half.z));
    }

    Vector3 HalfSize()
    {
        Vector3 scale = transform.lossyScale;
        return new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
    }
}
