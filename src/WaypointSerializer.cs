/*
 * Saves and loads a drill path to a file. DrillPathSerializer flattens a DrillController.Waypoint
 * into nine floats and rebuilds it. PathWayPoints holds a list of them and also supports .NET
 * ISerializable under the key waypoints. WaypointSerializer writes and reads that list in its own
 * binary layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;

[System.Serializable]
public struct DrillPathSerializer
{
	/// <summary>
	/// Quaternion components are copied raw in x, y, z, w order, so rebuilding gives the same
	/// rotation.
	/// </summary>
	public DrillPathSerializer(DrillController.Waypoint waypoint) 
	{
		posX = waypoint.position.x;
		posY = waypoint.position.y;
		posZ = waypoint.position.z;

		rotX = waypoint.rotation.x;
		rotY = waypoint.rotation.y;
		rotZ = waypoint.rotation.z;
		rotW = waypoint.rotation.w;

		time = waypoint.time;
		rateOfPenetration = waypoint.rateOfPenetration;
	}

	public DrillController.Waypoint DeserializedWaypoint
	{
		get
		{
			Vector3 position = new Vector3(posX, posY, posZ);
			Quaternion rotation = new Quaternion(rotX, rotY, rotZ, rotW);

			return new DrillController.Waypoint(position, rotation, time, rateOfPenetration);
		}
	}

	public float posX;
	public float posY;
	public float posZ;
	public float rotX;
	public float rotY;
	public float rotZ;
	public float rotW;
	public float time;
	public float rateOfPenetration;
}

[System.Serializable]
public class PathWayPoints : ISerializable
{
	public PathWayPoints()
	{
		Waypoints = new List<DrillPathSerializer>();
	}

	public PathWayPoints(List<DrillController.Waypoint> points )
	{
		Waypoints = new List<DrillPathSerializer>();
	

		foreach (DrillController.Waypoint point in points)
		{
			Waypoints.Add( new DrillPathSerializer(point));
		}

	}

	/// <summary>
	/// Deserialization constructor paired with GetObjectData; both must use the same key.
	/// </summary>
	public PathWayPoints(SerializationInfo info, StreamingContext ctxt)
	{
		Waypoints = (List<DrillPathSerializer>)info.GetValue("waypoints", typeof(List<DrillPathSerializer>));
	}

	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
		info.AddValue("waypoints", Waypoints);

	}

	public List<DrillPathSerializer> Waypoints;
}


public class WaypointSerializer
{
	/// <summary>
	/// The layout is an Int32 count, then nine little-endian floats per point in field order, 4 +
	/// 36n bytes in all; e.g. 10 points make 364 bytes. FileMode.Create replaces any existing file,
	/// and a null list is written as count 0.
	/// </summary>
	public  void SerializeObject(string filename, PathWayPoints objectToSerialize)
	{
		Stream stream = File.Open (filename, FileMode.Create);
		
		BinaryWriter writer = new BinaryWriter(stream);
		List<DrillPathSerializer> points = objectToSerialize.Waypoints;
		writer.Write(points == null ? 0 : points.Count);
		if (points != null)
		{
			foreach (DrillPathSerializer point in points)
			{
				writer.Write(point.posX);
				writer.Write(point.posY);
				writer.Write(point.posZ);
				writer.Write(point.rotX);
				writer.Write(point.rotY);
				writer.Write(point.rotZ);
				writer.Write(point.rotW);
				writer.Write(point.time);
				writer.Write(point.rateOfPenetration);
			}
		}
		writer.Flush();
		stream.Close();
	}
	
	public  PathWayPoints DeSerializeObject(string filename)
	{
		PathWayPoints objectToSerialize;
		
		Stream stream = File.Open (filename, FileMode.Open);
		BinaryReader reader = new BinaryReader(stream);
		
		objectToSerialize = new PathWayPoints();
		// Fields are read back in the exact order SerializeObject wrote them. A file shorter than
		// its count claims makes BinaryReader throw EndOfStreamException.
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			DrillPathSerializer point = new DrillPathSerializer();
			point.posX = reader.ReadSingle();
			point.posY = reader.ReadSingle();
			point.posZ = reader.ReadSingle();
			point.rotX = reader.ReadSingle();
			point.rotY = reader.ReadSingle();
			point.rotZ = reader.ReadSingle();
			point.rotW = reader.ReadSingle();
			point.time = reader.ReadSingle();
			point.rateOfPenetration = reader.ReadSingle();
			objectToSerialize.Waypoints.Add(point);
		}
		stream.Close();
		
		return objectToSerialize;
	}
}
