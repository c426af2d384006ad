/*
 * Finds routes over the grid Const.GroundArray, where true marks a blocked cell, toward the cell
 * under Base.instance. Distances runs a breadth-first search outward from the base cell over the
 * four axis neighbours. It writes each reachable free cell's step count and leaves -1 everywhere
 * else. Both public methods then walk from the start cell down to 0 and turn each cell into a
 * world point at Const.Height. GetWay gives a shortest route, and GetBrownianBridge gives a random
 * one within a step budget. A blocked, out-of-range or unreachable start cell yields an empty
 * list.
 */
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;

namespace Assets.Source.Scripts.MoveTools {
	public class FindWay {

		// Пути по свободным клеткам Const.GroundArray (true = занято) до клетки базы

		private static readonly int[] StepX = {1, -1, 0, 0};
		private static readonly int[] StepY = {0, 0, 1, -1};

		public List<Vector3> GetWay(Position2 from) {
			List<Vector3> way = new List<Vector3>();
			int[,] dist = Distances();
			int x = from.X, y = from.Y;
			if (Dist(dist, x, y) < 0)
				return way;
			way.Add(Cell(x, y));
			// The loop always ends, because every cell the search reached with a distance above 0
			// has a neighbour one step closer. For example, a start at distance 3 gives 4 points,
			// base cell included.
			while (dist[x, y] > 0) {
				for (int i = 0; i < 4; i++) {
					if (Dist(dist, x + StepX[i], y + StepY[i]) == dist[x, y] - 1) {
						x += StepX[i];
						y += StepY[i];
						break;
					}
				}
				way.Add(Cell(x, y));
			}
			return way;
		}

		// Случайное блуждание не длиннее двух кратчайших путей, которое всегда приходит к базе
		public List<Vector3> GetBrownianBridge(Position2 from) {
			List<Vector3> way = new List<Vector3>();
			int[,] dist = Distances();
			int x = from.X, y = from.Y;
			if (Dist(dist, x, y) < 0)
				return way;
			// The move budget is twice the shortest distance, so a start 5 cells away may take up
			// to 10 moves.
			int steps = 2 * dist[x, y];
			List<int> next = new List<int>();
			way.Add(Cell(x, y));
			while (dist[x, y] > 0) {
				steps--;
				next.Clear();
				for (int i = 0; i < 4; i++) {
					int d = Dist(dist, x + StepX[i], y + StepY[i]);
					// A neighbour qualifies only if its distance fits in the moves still left, so
					// the base stays reachable. The neighbour one step closer always fits, which
					// keeps next from ever being empty.
					if (d >= 0 && d <= steps)
						next.Add(i);
				}
				// With integers, Random.Range excludes its upper bound, so every index into next
				// can be picked.
				int step = next[Random.Range(0, next.Count)];
				x += StepX[step];
				y += StepY[step];
				way.Add(Cell(x, y));
			}
			return way;
		}

		private static int[,] Distances() {
			bool[,] ground = Const.GroundArray;
			int[,] dist = new int[ground.GetLength(0), ground.GetLength(1)];
			for (int x = 0; x < dist.GetLength(0); x++)
				for (int y = 0; y < dist.GetLength(1); y++)
					dist[x, y] = -1;
			// If the base cell is blocked or off the grid, every distance stays -1 and every route
			// comes back empty.
			Position2 goal = PositionTools.WorldToPosition(Base.instance.transform.position);
			if (!Free(goal.X, goal.Y))
				return dist;
			Queue<Position2> open = new Queue<Position2>();
			dist[goal.X, goal.Y] = 0;
			open.Enqueue(goal);
			while (open.Count > 0) {
				Position2 p = open.Dequeue();
				for (int i = 0; i < 4; i++) {
					int nx = p.X + StepX[i], ny = p.Y + StepY[i];
					// A distance below 0 marks an unvisited cell, so each cell is enqueued once
					// and gets its smallest step count.
					if (Free(nx, ny) && dist[nx, ny] < 0) {
						dist[nx, ny] = dist[p.X, p.Y] + 1;
						open.Enqueue(new Position2(nx, ny));
					}
				}
			}
			return dist;
		}

		private static bool Free(int x, int y) {
			return x >= 0 && y >= 0 && x < Const.GroundArray.GetLength(0) && y < Const.GroundArray.GetLength(1) && !Const.GroundArray[x, y];
		}

		/// <summary>
		/// Off-grid and blocked cells report -1 here, which keeps the callers from indexing outside
		/// the array.
		/// </summary>
		private static int Dist(int[,] dist, int x, int y) {
			return Free(x, y) ? dist[x, y] : -1;
		}

		private static Vector3 Cell(int x, int y) {
			return PositionTools.PositionToWorld(new Position2(x, y), Const.Height);
		}
	}
}
