using UnityEngine;

/// <summary>A piece recoloured with its slice's alternate material.</summary>
public class Colorable : MonoBehaviour
{
    public void Color(Material m)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.material = m;
    }
}
