using UnityEngine;

/// <summary>Laser death of a body part: it shrinks away and is removed.</summary>
public class Melter : MonoBehaviour
{
    public float meltTime = 1f;
    private bool melting;
    private Vector3 startScale;

    public void Melt()
    {
        if (melting)
            return;
        melting = true;
        startScale = transform.localScale;
        Destroy(gameObject, meltTime);
    }

    void Update()
    {
        if (melting)
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, startScale.magnitude * Time.deltaTime / meltTime);
    }
}
