/*
 * Data holder for one rail node: its position, rail type and scene object.
 */
using UnityEngine;

public class SkatingRail
{
	public Vector3 pos;
	public eSkatingRailType type;
	public GameObject go;
	
	public SkatingRail(Vector3 _pos, eSkatingRailType _type, GameObject _go)
	{
		this.pos = _pos;
		this.type = _type;
		this.go = _go;
	}
}
