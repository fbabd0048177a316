/*
 * Payload classes passed with blackboard and seed-planting events; EventHelper itself holds
 * nothing.
 */
using UnityEngine;
public class EventHelper
{
	public EventHelper()
	{
	}
}

public class BlackBoardPainterParam
{
	/// <summary>
	/// BlackboardManager selects the tool when this is On and clears the selection otherwise.
	/// </summary>
	public SwitchStatusEnum ItemStatus;
	public DRATEREX.Town.Street.BlackboardItemTypeEnum ItemType;
	public Texture2D stamp;
	public Color color;
	public string soundName;
}

public class BlackBoardPictureParam
{
	public SwitchStatusEnum dragStatus;
	public DRATEREX.Town.Street.PictureItemTypeEnum ItemType;
}

public class SeedPlantParam
{
	public SwitchStatusEnum ItemStatus;
	public int slotId;
	public DRATEREX.Town.Street.PlantSeed plantSeed;
}
