/*
 * Divides the ground plane into a grid of square cells on x and z so towers hear when monsters
 * enter or leave their reach. A tower placed on a cell adds itself to the TowerFields list of
 * every cell within its radius. When a checked monster has moved to a new cell, the old cell sends
 * DieBackMessage and the new one sends AppearBackMessage to the covering towers that are also in
 * TowersStore.Towers. SquaresForMonsters remembers each monster's last cell, and Initialize must
 * run before any other public call.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;


public class LatticeManager : MonoBehaviour 
{
	/// <summary>
	/// World position of cell (0,0)'s lower-left corner; every lookup computes indices as
	/// floor((position - corner) / SquareSize) on x and z.
	/// </summary>
	public Vector3 BottomLeftCorner;
	public float SquareSize;
	public int Dimension_X;
	public int Dimension_Y;

	private Dictionary<Square, List<int>> MonstersInSquares;
	private Dictionary<Square, List<GameObject>> TowerFieldsInSquares;
	private Dictionary<Square, int> TowerInSquares;
	/// <summary>
	/// Last cell each monster was seen in, keyed by GameObject instance ID.
	/// </summary>
	private Dictionary<int, Square> SquaresForMonsters;

	/// <summary>
	/// Jagged array indexed [x][z], sized Dimension_X by Dimension_Y.
	/// </summary>
	private Square[][] Lattice;

	/// <summary>
	/// Stops OnEnable and Start from building the grid twice.
	/// </summary>
	private bool bObjectsCreate;

	/// <summary>
	/// One grid cell, holding the towers whose range covers it, the monsters inside it by instance
	/// ID, and the tower standing on it. It keeps the whole lattice so a tower placed here can mark
	/// neighbouring cells.
	/// </summary>
	private class Square
	{
		public List<GameObject> TowerFields;
		public List<int> MonsterIDs;
		public GameObject Tower;

		public int x = int.MaxValue;
		public int y = int.MaxValue;

		private Square[][] ParentLattice;

		private Vector3 pos;
		private float size;

		public Square(int _x, int _y, Vector3 BottomLeft, float _size, Square[][] _ParentLattice)
		{
			this.ParentLattice = _ParentLattice;

			this.x = _x;
			this.y = _y;
			this.size = _size;
			// The grid's y index maps to world z, so cell (2,3) with size 1 sits at corner + (2,
			// 0, 3).
			pos = BottomLeft + new Vector3(this.size*this.x, 0, this.size*this.y);

			this.MonsterIDs = new List<int>();
			this.TowerFields = new List<GameObject>();
		}

		public void ClearSquare()
		{
			this.TowerFields.Clear();
			this.MonsterIDs.Clear();
			this.Tower = null;
		}

		/// <summary>
		/// Duplicate adds are ignored, so covering towers are told only on first entry.
		/// </summary>
		public void AddMonster(GameObject aMonster)
		{
			int MonsterID = aMonster.GetInstanceID();
			if(!MonsterIDs.Contains(MonsterID))
			{
				MonsterIDs.Add(MonsterID);
				this.AddMonsterTargets(aMonster);
			}
		}

		/// <summary>
		/// With bInformTower false the ID is dropped silently. ChangeSquare passes true so covering
		/// towers get DieBackMessage, while DeleteMonster passes false.
		/// </summary>
		public void RemoveMonster(GameObject aMonster, bool bInformTower)
		{
			int MonsterID = aMonster.GetInstanceID();
			if(MonsterIDs.Contains(MonsterID))
			{
				if(bInformTower)
				{
					this.ClearMonsterTargets(aMonster);
				}
				int Index = MonsterIDs.IndexOf(MonsterID);
				MonsterIDs.RemoveAt(Index);
			}
		}

		private void ClearMonsterTargets(GameObject aMonster)
		{
			// Only towers that are both in TowersStore.Towers and in this cell's field are
			// notified, and towers without a receiver are skipped.
			foreach(GameObject aTower in TowersStore.Towers)
			{
				if(TowerFields.Contains(aTower))
				{
					aTower.SendMessage("DieBackMessage", new Message(aMonster, true), SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		private void AddMonsterTargets(GameObject aMonster)
		{
			foreach(GameObject aTower in TowersStore.Towers)
			{
				if(TowerFields.Contains(aTower))
				{
					aTower.SendMessage("AppearBackMessage", new Message(aMonster, true), SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public void AddTower(GameObject aTower, float TowerRadius)
		{
			// Adding the same tower again only logs an error, so its field is not marked twice.
			if(this.Tower != aTower)
			{
				this.Tower = aTower;
				this.AddTowerField(aTower, TowerRadius);
			}
			else 
			{
				Debug.LogError("Attempt to add a tower which is already in the Square!");
			}
		}

		public void RemoveTower(GameObject aTower, float TowerRadius)
		{
			if(this.Tower == aTower)
			{
				this.Tower = null;
				this.RemoveFromTowerField(aTower, TowerRadius);
			}
			else 
			{
				Debug.LogError("Attempt to remove a tower which is NOT in the Square!");
			}
		}

		private void AddTowerField(GameObject aTower, float TowerRadius)
		{
			// Cell range covered by the radius, rounded outward. Example: x = 5, radius 2.5, size
			// 1 gives floor(2.5) = 2 to ceil(7.5) = 8. The range is a square, not a circle, and
			// indices outside the lattice are skipped.
			int Distance_Left = Mathf.FloorToInt(this.x - TowerRadius / this.size);
			int Distance_Right = Mathf.CeilToInt(this.x + TowerRadius / this.size);
			int Distance_Bottom = Mathf.FloorToInt(this.y - TowerRadius / this.size);
			int Distance_Top = Mathf.CeilToInt(this.y + TowerRadius / this.size);

			for(int ShiftX = Distance_Left; ShiftX <= Distance_Right; ShiftX++)
			{
				if( (ShiftX >= 0) && (ShiftX < ParentLattice.Length))
				{
					for(int ShiftY = Distance_Bottom; ShiftY <= Distance_Top; ShiftY++)
					{
						if( (ShiftY >= 0) && (ShiftY < ParentLattice[ShiftX].Length))
						{
							ParentLattice[ShiftX][ShiftY].TowerFields.Add(aTower);
						}
					}
				}
			}
		}

		private void RemoveFromTowerField(GameObject aTower, float TowerRadius)
		{
			// This recomputes the same range AddTowerField used, so removal must pass the same
			// TowerRadius. Each covered cell loses one occurrence of the tower.
			int Distance_Left = Mathf.FloorToInt(this.x - TowerRadius / this.size);
			int Distance_Right = Mathf.CeilToInt(this.x + TowerRadius / this.size);
			int Distance_Bottom = Mathf.FloorToInt(this.y - TowerRadius / this.size);
			int Distance_Top = Mathf.CeilToInt(this.y + TowerRadius / this.size);

			for(int ShiftX = Distance_Left; ShiftX <= Distance_Right; ShiftX++)
			{
				if( (ShiftX >= 0) && (ShiftX < ParentLattice.Length))
				{
					for(int ShiftY = Distance_Bottom; ShiftY <= Distance_Top; ShiftY++)
					{
						if( (ShiftY >= 0) && (ShiftY < ParentLattice[ShiftX].Length))
						{
							int ToBeRemovedIndex = ParentLattice[ShiftX][ShiftY].TowerFields.IndexOf(aTower);
							ParentLattice[ShiftX][ShiftY].TowerFields.RemoveAt(ToBeRemovedIndex);
						}
					}
				}
			}
		}
	}

	void OnEnable()
	{
		// OnEnable runs before Start, so Start builds the grid only if OnEnable has not.
		if(!this.bObjectsCreate)
		{
			this.Initialize();
		}
	}

	// Use this for initialization
	void Start () 
	{
		if(!this.bObjectsCreate)
		{
			this.Initialize();
		}
	}

	/// <summary>
	/// Builds the grid from the inspector dimensions, then creates the lookup dictionaries.
	/// </summary>
	private void Initialize()
	{
		this.CreateLattice(Dimension_X, Dimension_Y);

		this.SquaresForMonsters = new Dictionary<int, Square>();
		this.MonstersInSquares = new Dictionary<Square, List<int>>();
		this.TowerInSquares = new Dictionary<Square, int>();
		this.TowerFieldsInSquares = new Dictionary<Square, List<GameObject>>();
		this.bObjectsCreate = true;
	}

	public void CreateLattice(int x, int y)
	{
		this.Lattice = new Square[x][];

		for(int IndX = 0; IndX < x; IndX ++)
		{
			this.Lattice[IndX] = new Square[y];
			for(int IndY = 0; IndY < y; IndY ++)
			{
				// Each cell receives its indices, the corner, the size and the array being filled,
				// which it later uses to reach neighbours.
				this.Lattice[IndX][IndY] = new Square(IndX, IndY, BottomLeftCorner, SquareSize, this.Lattice);
			}
		}
	}

	/// <summary>
	/// Removes the monster from its remembered cell and from the cell at its current position
	/// without notifying towers. An out-of-grid position skips only the second removal.
	/// </summary>
	public void DeleteMonster(GameObject aMonster)
	{
		Square LastSquare;
		if(this.SquaresForMonsters.TryGetValue(aMonster.GetInstanceID(), out LastSquare))
		{
			LastSquare.RemoveMonster(aMonster, false);
			this.SquaresForMonsters.Remove(aMonster.GetInstanceID());
		}
		Vector3 pos = aMonster.transform.position;
		// Example: corner x 0 and size 2 put a monster at x 5.9 in column floor(2.95) = 2.
		int posx = Mathf.FloorToInt((pos.x - BottomLeftCorner.x) / SquareSize);
		int posz = Mathf.FloorToInt((pos.z - BottomLeftCorner.z) / SquareSize);
		
		if((posx >= Dimension_X) || (posx < 0) || (posz >= Dimension_Y) || (posz < 0))
		{
			return;
		}
		
		this.Lattice[posx][posz].RemoveMonster(aMonster, false);
	}

	/// <summary>
	/// Call after a monster moves. Positions outside the grid are ignored and keep the remembered
	/// cell.
	/// </summary>
	public void CheckMonster(GameObject aMonster)
	{
		int MonsterID= aMonster.GetInstanceID();
		Vector3 pos = aMonster.transform.position;
		int posx = Mathf.FloorToInt((pos.x - BottomLeftCorner.x) / SquareSize);
		int posz = Mathf.FloorToInt((pos.z - BottomLeftCorner.z) / SquareSize);

		if((posx >= Dimension_X) || (posx < 0) || (posz >= Dimension_Y) || (posz < 0))
		{
			return;
		}
		
		if(this.SquaresForMonsters.ContainsKey(MonsterID))
		{
			Square PrevMonsterSquare = this.SquaresForMonsters[MonsterID];
			
			if( (PrevMonsterSquare.x != posx) || (PrevMonsterSquare.y != posz) ) //Actual move happened
			{
				this.SquaresForMonsters.Remove(MonsterID);
				this.SquaresForMonsters.Add(MonsterID, this.Lattice[posx][posz]);
				this.ChangeSquare(aMonster, PrevMonsterSquare, this.Lattice[posx][posz]);
			}
		}
		else
		{
			// First sighting: there is no previous cell to leave, so only AppearBackMessage goes
			// out.
			this.SquaresForMonsters.Add(MonsterID, this.Lattice[posx][posz]);
			this.ChangeSquare(aMonster, null, this.Lattice[posx][posz]);
		}
	}

	private void ChangeSquare(GameObject aMonster, Square PrevMonsterSquare, Square NewMonsterSquare)
	{
		if(PrevMonsterSquare != null)
		{
			PrevMonsterSquare.RemoveMonster(aMonster, true);
		}

		NewMonsterSquare.AddMonster(aMonster);
	}

	/// <summary>
	/// No bounds check is made here, so the tower's position must lie inside the grid.
	/// </summary>
	public void AddTower(GameObject aTower, float TowerRadius)
	{
		Vector3 pos = aTower.transform.position;
		int posx = Mathf.FloorToInt((pos.x - BottomLeftCorner.x) / SquareSize);
		int posz = Mathf.FloorToInt((pos.z - BottomLeftCorner.z) / SquareSize);

		this.Lattice[posx][posz].AddTower(aTower, TowerRadius);
	}

	public void RemoveTower(GameObject aTower, float TowerRadius)
	{
		Vector3 pos = aTower.transform.position;
		int posx = Mathf.FloorToInt((pos.x - BottomLeftCorner.x) / SquareSize);
		int posz = Mathf.FloorToInt((pos.z - BottomLeftCorner.z) / SquareSize);
		
		this.Lattice[posx][posz].RemoveTower(aTower, TowerRadius);
	}

	/// <summary>
	/// Resets every cell and lookup without messaging any tower; the grid itself is kept.
	/// </summary>
	public void ClearLists()
	{
		this.MonstersInSquares.Clear();
		this.TowerFieldsInSquares.Clear();
		this.TowerInSquares.Clear();
		this.SquaresForMonsters.Clear();

		for(int IndX = 0; IndX < Dimension_X; IndX ++)
		{
			for(int IndY = 0; IndY < Dimension_Y; IndY ++)
			{
				this.Lattice[IndX][IndY].ClearSquare();
			}
		}

	}
}
