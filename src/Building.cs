/*
 * A BaseUnit for structures: taps set the rally point, and a main base is moved to its owner's
 * spawn slot and rotated, then the pathfinding graph is refreshed around it.
 */
using UnityEngine;
using System.Collections;
using Pathfinding;

public class Building : BaseUnit
{
	internal float moveAwayDistance = 50f;
	
	protected override void Start()
	{
		base.Start();
		
		onTap += OnRightClick;
		onCreatedUnit += OnCreatedUnit;
		
		if(type == UnitType.MainBase)
		{
			owner.mainBase = this;
			transform.position = BasePlayer.spawnPositions[owner.index];
			// Owner index 1 faces 270 degrees and index 2 faces 360.
			transform.rotation = Quaternion.Euler( 0, 180 + 90 * owner.index, 0);
			
			UpdateGraph();
		}
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public void UpdateGraph()
	{
		// A box 800 wide, 120 high and 800 deep, centred on the building.
		Vector3 size = new Vector3(400,60,400) * 2f;
		
		var b = new Bounds(transform.position, size);
		
		
		GraphUpdateObject gquo = new GraphUpdateObject(b);
		gquo.updatePhysics = true;
		AstarPath.active.UpdateGraphs(gquo);
	}
	
	#region Unit Callbacks
	
	public void OnRightClick(Vector3 point)
	{
		rallyPoint = point;
		if (UICamera.hoveredObject == null)
		{
			owner.unitController.DeSelectUnit();
		}
	}
	
	
	
	public void OnCreatedUnit(BaseUnit newUnit)
	{
	}
	

	#endregion
	
	
	IEnumerator UpdateDepletionBar()
	{
		yield return new WaitForEndOfFrame();
		
	}
}
