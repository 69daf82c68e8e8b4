/*
 * Loads the named scene when Load is called, asynchronously if isAsync is set.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour
{
    public string levelName;
    public bool isAsync;
    public void Load()
    {
        if (isAsync)
            Application.LoadLevelAsync(levelName);
        else
            Application.LoadLevel(levelName);
    }
}
