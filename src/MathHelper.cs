/*
 * Tests on the ground plane whether a target lies in a view sector; a negative checkRadius skips
 * the distance check.
 */
using UnityEngine;

public class MathHelper
{
	public static bool CheckIsTargetInSector( Vector3 sectorPos, Vector3 sectorDir, GameObject target, float checkRadius, float checkAngle )
	{
		Vector3 tmpPos = sectorPos;
		Vector3 tmpDir = sectorDir;
		Vector3 targetPos = target.transform.position;

		tmpPos.y = 0;
		tmpDir.y = 0;
		targetPos.y = 0;

		Vector3 sectorPosToTarget = targetPos - tmpPos;

		if( ( checkRadius < 0 ) || ( sectorPosToTarget.magnitude <= checkRadius ) )
		{
			float tmpAngle = Vector3.Angle( sectorPosToTarget, tmpDir );
			// A checkAngle of 90 accepts targets under 45 degrees to either side of sectorDir.
			if( tmpAngle < ( checkAngle / 2.0f ) )
			{
				return true;
			}
		}

		return false;
	}

}
