/*
 * Picks where a computer-controlled cannon should aim on a 7x7 grid whose cells run from -3 to 3
 * on each axis. The constructor copies the cannon position and both soldier lists, and records
 * prop positions by kind. It then sizes the screen grid and sorts every soldier into a row list by
 * its y. Each of FirstAddBullet, FirstDefense and FirstAttack, when it succeeds, stores a
 * screen-space aim point in endAnimPos and sets the flags read through GetIsSeek and
 * GetIsReflectionDone. ConversionPos turns every grid point into screen pixels.
 */
using Brinofen;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WarSituationData
	{
		/// <summary>
		/// Prop name fragments. An object is filed under the first fragment its name contains, a
		/// division bullet prop under its own rather than the bullet prop's, and that fragment
		/// becomes its key in prop.
		/// </summary>
		private string addBulletName = "BulletProp";

		private string laserHorizontalName = "Horizontal_Laser";

		private string laserVerticalName = "Vertical_Laser";

		private string tenLaserName = "TenLaserProp";

		private string nineLaserName = "NineLaserProp";

		private string randomHurtName = "RandomHurtProp";

		private string divisionBulletName = "DivisionBulletProp";

		/// <summary>
		/// Copies of the lists passed to the constructor, so later changes by the caller don't
		/// reach them.
		/// </summary>
		private List<Soldier> redSoldier;

		private List<Soldier> blueSoldier;

		/// <summary>
		/// Grid position of each prop kind, keyed by its name fragment; one entry per kind.
		/// </summary>
		private Dictionary<string, Vector3> prop;

		private Vector3 startingPoint;

		private Vector3 endAnimPos;

		/// <summary>
		/// Screen-pixel bands built in OperationInit; ConversionPos reads only
		/// blueOperationRangeMin.y.
		/// </summary>
		private Vector2 redOperationRangeMin;

		private Vector2 redOperationRangeMax;

		private Vector2 blueOperationRangeMin;

		private Vector2 blueOperationRangeMax;

		/// <summary>
		/// Width and height of one grid cell in pixels: a seventh of the screen width and a
		/// fourteenth of its height.
		/// </summary>
		private float blockWidthRange;

		private float blockHightRange;

		/// <summary>
		/// Set true by every successful First method and never reset in this class.
		/// </summary>
		private bool reflectionDone;

		private bool isSeek;

		/// <summary>
		/// Row lists filled by ArrangementSoldierData: one holds soldiers at row 3, two at row 2,
		/// and so on down to seven at row -3, with blue and red mixed together.
		/// </summary>
		private List<Soldier> one;

		private List<Soldier> two;

		private List<Soldier> three;

		private List<Soldier> four;

		private List<Soldier> five;

		private List<Soldier> six;

		private List<Soldier> seven;

		public WarSituationData(Vector3 cannnonPos, List<Soldier> redS, List<Soldier> blueS, List<GameObject> propObj)
		{
			startingPoint = new Vector3(cannnonPos.x, cannnonPos.y, cannnonPos.z);
			redSoldier = new List<Soldier>(redS);
			blueSoldier = new List<Soldier>(blueS);
			prop = new Dictionary<string, Vector3>();
			for (int i = 0; i < propObj.Count; i++)
			{
				GameObject gameObject = propObj[i];
				if (gameObject.name.Contains(addBulletName) && !gameObject.name.Contains(divisionBulletName))
				{
					// Dictionary.Add throws if a second object matches the same kind.
					prop.Add(addBulletName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(laserHorizontalName))
				{
					prop.Add(laserHorizontalName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(laserVerticalName))
				{
					prop.Add(laserVerticalName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(tenLaserName))
				{
					prop.Add(tenLaserName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(nineLaserName))
				{
					prop.Add(nineLaserName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(randomHurtName))
				{
					prop.Add(randomHurtName, gameObject.transform.position);
				}
				else if (propObj[i].name.Contains(divisionBulletName))
				{
					prop.Add(divisionBulletName, gameObject.transform.position);
				}
			}
			// Grid sizing and row lists are ready once the constructor returns, so the First
			// methods can run right away.
			OperationInit();
			HandlerInit();
		}

		public Vector3 GetAnimPos()
		{
			return endAnimPos;
		}

		private void OperationInit()
		{
			int height = Screen.height;
			// Integer divisions drop remainders. On 1080x1920, quarterHeight is 480, blockWidthRange
			// 154 and blockHightRange 137.
			int quarterHeight = height / 4;
			int width = Screen.width;
			redOperationRangeMin = new Vector2(0f, height - quarterHeight);
			redOperationRangeMax = new Vector2(width, height / 2);
			blueOperationRangeMin = new Vector2(0f, quarterHeight);
			blueOperationRangeMax = new Vector2(width, height / 2);
			blockWidthRange = width / 7;
			blockHightRange = height / 14;
		}

		private Vector3 ConversionPos(Vector3 pos)
		{
			// Shifts grid coordinates -3..3 to 1..7, then takes the centre of that cell. On
			// 1080x1920, grid (0,0) gives x = 4*154 - 77 = 539 and y = 4*137 + 480 - 68.5 = 959.5.
			float column = pos.x + 4f;
			float row = pos.y + 4f;
			float x = column * blockWidthRange - blockWidthRange / 2f;
			float y = row * blockHightRange + blueOperationRangeMin.y - blockHightRange / 2f;
			return new Vector3(x, y);
		}

		public bool GetIsReflectionDone()
		{
			return reflectionDone;
		}

		public bool GetIsSeek()
		{
			return isSeek;
		}

		private Vector3 AttackDangerSoldier(List<Soldier> oneList)
		{
			// An empty list returns Vector3.zero.
			if (oneList.Count > 0)
			{
				List<int> list = new List<int>();
				for (int i = 0; i < one.Count; i++)
				{
					list.Add((int)one[i].GetPos().x);
				}
				Soldier soldier = null;
				// Keeps the soldier with the largest first value from GetHp. The comparison is
				// strict, so a tie keeps the earlier soldier.
				for (int j = 0; j < oneList.Count; j++)
				{
					if (soldier != null)
					{
						int bestHp = 0;
						int bestMaxHp = 0;
						int otherHp = 0;
						int otherMaxHp = 0;
						soldier.GetHp(ref bestHp, ref bestMaxHp);
						oneList[j].GetHp(ref otherHp, ref otherMaxHp);
						if (bestHp >= otherHp)
						{
							continue;
						}
						soldier = oneList[j];
					}
					else
					{
						soldier = oneList[j];
					}
				}
				if (soldier == null)
				{
					return Vector3.zero;
				}
				Vector3 pos = soldier.GetPos();
				// The lead grows with horizontal distance from the cannon. With the cannon at x 3
				// and the soldier at (-2, 3), lead is 0.5, y becomes 3.75 and the aim x is -3.5,
				// one cell plus lead beyond the soldier on the far side.
				float lead = Mathf.Abs(startingPoint.x - pos.x) / 10f;
				float y = 3f + lead / 2f + 0.5f;
				if (startingPoint.x > pos.x)
				{
					return ConversionPos(new Vector3(pos.x - lead - 1f, y));
				}
				return ConversionPos(new Vector3(pos.x + lead + 1f, y));
			}
			return Vector3.zero;
		}

		public Vector3 FindWayOut()
		{
			// Columns -3 through 3, seven values.
			List<int> allPos = new List<int>();
			for (int i = -3; i < 4; i++)
			{
				allPos.Add(i);
			}
			// Free columns (no soldier standing there) in rows 3, 2 and 1, each sorted ascending
			// by NoPos.
			List<int> freeOne = NoPos(allPos, one);
			List<int> freeTwo = NoPos(allPos, two);
			List<int> freeThree = NoPos(allPos, three);
			List<int> freeInAll = new List<int>();
			List<int> freeInOneAndTwo = new List<int>();
			// freeInAll gets columns free in all three rows; freeInOneAndTwo gets those free in
			// rows 3 and 2 but blocked in row 1.
			for (int j = 0; j < freeOne.Count; j++)
			{
				if (freeTwo.Contains(freeOne[j]) && freeThree.Contains(freeOne[j]))
				{
					freeInAll.Add(freeOne[j]);
				}
				else if (freeTwo.Contains(freeOne[j]))
				{
					freeInOneAndTwo.Add(freeOne[j]);
				}
			}
			// Prefers freeInAll, then freeInOneAndTwo, then any free top-row column, else column 0.
			// A cannon with positive x takes the smallest candidate, otherwise the largest.
			int x = 0;
			if (freeInAll.Count > 0)
			{
				x = ((!(startingPoint.x > 0f)) ? freeInAll[freeInAll.Count - 1] : freeInAll[0]);
			}
			else if (freeInOneAndTwo.Count > 0)
			{
				x = ((!(startingPoint.x > 0f)) ? freeInOneAndTwo[freeInOneAndTwo.Count - 1] : freeInOneAndTwo[0]);
			}
			else if (freeOne.Count > 0)
			{
				x = ((!(startingPoint.x > 0f)) ? freeOne[freeOne.Count - 1] : freeOne[0]);
			}
			// Example: cannon x 2 with candidates [-1, 0] picks -1, giving grid point (-3, 3.5)
			// before conversion.
			return ConversionPos(new Vector3((float)x + (0f - startingPoint.x), 3.5f));
		}

		private void AddList(ref List<Vector3> all, List<Vector3> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				all.Add(list[i]);
			}
		}

		/// <summary>
		/// Returns a sorted copy of allPos minus every column (truncated x) that a soldier in list
		/// stands on. A column shared by several soldiers is removed only once.
		/// </summary>
		private List<int> NoPos(List<int> allPos, List<Soldier> list)
		{
			List<int> free = new List<int>(allPos);
			for (int i = 0; i < list.Count; i++)
			{
				int item = (int)list[i].GetPos().x;
				if (free.Contains(item))
				{
					free.Remove(item);
				}
			}
			return QueueList(free);
		}

		public List<int> QueueList(List<int> list)
		{
			// Shell sort: the gap halves from Count/2 down to 1, and each pass is an insertion
			// sort over elements that gap apart. Sorts ascending in place and returns the same
			// list.
			for (int inc = list.Count / 2; inc > 0; inc /= 2)
			{
				for (int i = inc; i < list.Count; i++)
				{
					int temp = list[i];
					int j = i - inc;
					while (j >= 0)
					{
						if (list[j] > temp)
						{
							list[j + inc] = list[j];
							// Once the shift reaches the first slot of its gap chain, nothing is
							// left to compare, so the value is placed there.
							if (j < inc)
							{
								list[j] = temp;
								break;
							}
						}
						else
						{
							list[j + inc] = temp;
							break;
						}
						j -= inc;
					}
				}
			}
			return list;
		}

		private void HandlerInit()
		{
			one = new List<Soldier>();
			two = new List<Soldier>();
			three = new List<Soldier>();
			four = new List<Soldier>();
			five = new List<Soldier>();
			six = new List<Soldier>();
			seven = new List<Soldier>();
			DataHandler();
		}

		public void DataHandler()
		{
			for (int i = 0; i < blueSoldier.Count; i++)
			{
				ArrangementSoldierData(blueSoldier[i]);
			}
			for (int j = 0; j < redSoldier.Count; j++)
			{
				ArrangementSoldierData(redSoldier[j]);
			}
		}

		private void ArrangementSoldierData(Soldier soldier)
		{
			// The cast truncates y toward zero, so 2.9 goes to row 2 and -0.5 to row 0. Rows
			// outside -3..3 are dropped.
			switch ((int)soldier.GetPos().y)
			{
			case 3:
				one.Add(soldier);
				break;
			case 2:
				two.Add(soldier);
				break;
			case 1:
				three.Add(soldier);
				break;
			case 0:
				four.Add(soldier);
				break;
			case -1:
				five.Add(soldier);
				break;
			case -2:
				six.Add(soldier);
				break;
			case -3:
				seven.Add(soldier);
				break;
			}
		}

		public bool FirstAddBullet()
		{
			// Succeeds only when a bullet prop is recorded and the ray from the cannon toward it
			// hits that prop first.
			if (prop.ContainsKey(addBulletName))
			{
				Vector3 propPos = prop[addBulletName];
				RaycastHit2D hit = Beam(startingPoint, new Vector2(propPos.x, propPos.y));
				if (hit && hit.collider.name.Contains(addBulletName) && hit.collider.CompareTag("Prop"))
				{
					float distanceLead = Mathf.Abs(startingPoint.x - propPos.x) / 10f;
					// The lead scales with distance and prop height. Cannon x 0 and a prop at (2, 1)
					// give distanceLead 0.2 and lead 0.2*4/7, about 0.11, so the aim x is about 2.11.
					float lead = distanceLead * ((3f + propPos.y) / 7f);
					if (startingPoint.x > propPos.x)
					{
						endAnimPos = ConversionPos(new Vector3(propPos.x - lead, propPos.y, propPos.z));
					}
					else
					{
						endAnimPos = ConversionPos(new Vector3(propPos.x + lead, propPos.y, propPos.z));
					}
					isSeek = false;
					reflectionDone = true;
					return true;
				}
			}
			return false;
		}

		public bool FirstDefense()
		{
			// Only blue soldiers in the top row (y 3) are passed on here.
			List<Soldier> list = new List<Soldier>();
			for (int i = 0; i < blueSoldier.Count; i++)
			{
				Soldier soldier = blueSoldier[i];
				if ((int)soldier.GetPos().y == 3)
				{
					list.Add(soldier);
				}
			}
			if (list.Count > 0)
			{
				endAnimPos = AttackDangerSoldier(list);
				isSeek = false;
				reflectionDone = true;
				return true;
			}
			return false;
		}

		public void FirstAttack()
		{
			// Always succeeds, and isSeek is set true only on this path.
			endAnimPos = FindWayOut();
			isSeek = true;
			reflectionDone = true;
		}

		public void FirstCrisis()
		{
		}

		private RaycastHit2D Beam(Vector2 initPos, Vector2 targetPos)
		{
			Vector2 direction = new Vector2(targetPos.x - initPos.x, targetPos.y - initPos.y);
			// The ray hits only layers 8, 10 and 11. RouteData counts layer 10 and 11 colliders as
			// blue and red soldiers.
			LayerMask layerMask = (1 << 8) | (1 << 10) | (1 << 11);
			// RaycastAll orders hits by distance, so array[0] is the nearest. The default hit
			// converts to false, which FirstAddBullet tests.
			RaycastHit2D[] array = Physics2D.RaycastAll(initPos, direction, 2000f, layerMask);
			if (array.Length > 0)
			{
				return array[0];
			}
			return default(RaycastHit2D);
		}
	}
