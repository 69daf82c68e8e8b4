/// <summary>Called when a floater is destroyed, so its owner can drop it.</summary>
public delegate void FloaterDestroyDelegate(Floater f);
