using UnityEngine;

/// <summary>
/// Plain data holder describing a trophy; it has no behaviour of its own.
/// </summary>
public class TrophyItem : MonoBehaviour
{
	public bool isCharacter;
	public CharacterType characterType;
	public UpgradeItemType itemType;
	public string trophyName;
	public string thingName;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
