using UnityEngine;

public class StarshipConveyor : Slice {
    public GameObject   conveyorPart;			// tread image
	public GibPusher	gibPusher;				// Pushes items along

	/// <summary>
	/// Sign is the direction: positive shifts toward +x, negative toward -x.
	/// </summary>
	float		conveyorSpeed = 1;		// Speed of conveyor

    float       positionOffset;
    MainPlayer  player = null;


    //-----
    // Create a conveyor lane

    public static Slice Create(int index, bool[] previousTraversability) {
        GameObject sliceObj = PrefabFactory.Instance.CreateSlice("conveyor");
        StarshipConveyor starshipConveyor = sliceObj.GetComponent<StarshipConveyor>();

        starshipConveyor.index = index;
        starshipConveyor.transform.position += Vector3.forward * index;

        starshipConveyor.Color();
        starshipConveyor.SetFullyTraversable();

        starshipConveyor.createSpecialObstacle(0, 2, 0, false, true);

        starshipConveyor.makeFencing(FencingType.Interior, false, null, true, true);

        starshipConveyor.ComputeTraversability();

        return starshipConveyor;
    }
	
	
	void Start () {
		// Choose a conveyor speed and direction
		conveyorSpeed = Random.Range(1.0f, 1.5f) * (Random.Range(0, 2) == 0 ? 1 : -1);
		
		if(conveyorPart != null){
			// Tiling of the tread image
			conveyorPart.renderer.material.mainTextureScale = new Vector2(8.0f, 1.0f);	
		}
		
		if(gibPusher != null){
			gibPusher.speed = conveyorSpeed;
		}
		
	}
	
	
	protected virtual void Update() {
        // Move the conveyor
		if(conveyorPart != null){
			conveyorPart.renderer.material.mainTextureOffset += Vector2.right * conveyorSpeed * Time.deltaTime;
		}		
		
		// Offset position if player is on this slice
		positionOffset += conveyorSpeed * Time.deltaTime;
		
		if(player != null){
			// A rider is carried along at conveyor speed every frame.
			player.Shift(Vector3.right * conveyorSpeed * Time.deltaTime);
		}		

        base.Update();
    }
	
	
    // Have to move obstacles along with conveyor
    float OffsetX(float x) {
        return x + positionOffset;
    }

    public Vector3 OffsetTarget(Vector3 target) {
        float offsetX = OffsetX(target.x);
        float roundedX = Mathf.Round(offsetX);
        // Snaps x by the fraction the tread has moved; e.g. offset x 3.3 rounds to 3, giving x +
        // 0.7.
        return new Vector3(target.x + (1 - (offsetX - roundedX)), target.y, target.z);
    }

    /// <summary>
    /// Any column can always be claimed, and unclaiming does nothing.
    /// </summary>
    public override bool Claim(int x) {
        return true;
    }

    public override void Unclaim(int x) {
    }
	
	// Add a player to a conveyor to move along with it
	
	public void AddPlayer(MainPlayer player){
		this.player = player;
	}
	
	
	// Remove player from conveyor platform
	
	public void RemovePlayer(){
		player = null;
	}
}
