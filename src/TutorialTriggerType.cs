/// <summary>Tutorial hints; Hop is first and Count last (TutorialTrigger loops from Hop to Count).</summary>
public enum TutorialTriggerType { Hop, TurnLeft, TurnRight, ShootLeft, ShootUp, Clear, Count }
