/*
 * Declares a slice subclass whose constants and statics hold zombie counts, car spacing and
 * left/right building state.
 */
using UnityEngine;

public class Town : Slice
{
	private const int minZombies = 1;
	private const int maxZombies = 2;
	private static int minCarSpacing = 4;
	private static int lastCarIndex;
	private static int leftBuildingRemains;
	private static bool leftBuildingExists;
	private static int rightBuildingRemains;
	private static bool rightBuildingExists;


}
