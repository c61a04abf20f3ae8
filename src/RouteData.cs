/*
 * Tallies what one shot path runs into. HandleData takes one RaycastHit2D and bumps a counter
 * chosen by the collider's tag, then by name fragment for props or by layer for blocks.
 */
using UnityEngine;

public class RouteData
	{
		public Vector3 direction;

		public Vector3 angle;

		public Vector3 animPos;

		public int meetRedSoldier;

		public int meetBlueSoldier;

		public int meetBulletProp;

		public int meetVerticalLaser;

		public int meetHorizontalLaser;

		public int meetwall;

		public void HandleData(RaycastHit2D hit)
		{
			switch (hit.collider.tag)
			{
			case "Untagged":
				meetwall++;
				break;
			case "Prop":
				if (hit.collider.gameObject.name.Contains("BulletProp"))
				{
					meetBulletProp++;
				}
				else if (hit.collider.gameObject.name.Contains("Horizontal_Laser"))
				{
					meetHorizontalLaser++;
				}
				else if (hit.collider.gameObject.name.Contains("Vertical_Laser"))
				{
					meetVerticalLaser++;
				}
				// Prop names matching none of the three fragments add nothing.
				break;
			case "Block":
				// Layer 10 counts as blue and layer 11 as red; other layers, and tags other than
				// the three cases, add nothing.
				switch (hit.collider.gameObject.layer)
				{
				case 10:
					meetBlueSoldier++;
					break;
				case 11:
					meetRedSoldier++;
					break;
				}
				break;
			}
		}
	}
