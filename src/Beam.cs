using UnityEngine;

/// <summary>A beam drawn between two points for a short time.</summary>
public class Beam : MonoBehaviour
{
    public float duration = 0.3f;

    public void Init(Vector3 start, Vector3 end, float f, object o)
    {
        transform.position = start;
        LineRenderer line = GetComponent<LineRenderer>();
        if (line != null)
        {
            line.SetPosition(0, start);
            line.SetPosition(1, end);
        }
        Destroy(gameObject, duration);
    }
}
