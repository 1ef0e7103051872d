using System.Collections.Generic;
using UnityEngine;

// Maze base for the dungeon generators
// Maze[x, y] : 0 = road, 1 = wall. width x height tiles, the outer border is always wall.
// Rooms(cells) sit on odd coordinates (1, 3, 5, ...); the even rows and columns between them are walls
// that the generator breaks to join two rooms. Every road is reachable from the start room (1, 1).
public class MazeBase : MonoBehaviour
{
	protected int width;
	protected int height;
	protected System.Random pseudoRandom;

	public int[,] Maze;

	private static readonly int[] dirX = { 0, 1, 0, -1 };
	private static readonly int[] dirY = { 1, 0, -1, 0 };

	// Recursive backtracker (depth first search) from the room (1, 1), driven by pseudoRandom
	protected void GenerateMaze()
	{
		if (pseudoRandom == null)
		{
			pseudoRandom = new System.Random(Random.Range(0, int.MaxValue));
		}

		Maze = new int[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				Maze[x, y] = 1;
			}
		}

		if (!IsRoom(1, 1))
		{
			return;
		}

		Stack<Coord> stack = new Stack<Coord>();
		Maze[1, 1] = 0;
		stack.Push(new Coord(1, 1));

		List<int> directions = new List<int>(4);
		while (stack.Count > 0)
		{
			Coord current = stack.Peek();

			directions.Clear();
			for (int d = 0; d < 4; d++)
			{
				int nx = current.x + dirX[d] * 2;
				int ny = current.y + dirY[d] * 2;
				if (IsRoom(nx, ny) && Maze[nx, ny] == 1)
				{
					directions.Add(d);
				}
			}

			if (directions.Count == 0)
			{
				stack.Pop();
				continue;
			}

			int dir = directions[pseudoRandom.Next(directions.Count)];
			Maze[current.x + dirX[dir], current.y + dirY[dir]] = 0;

			Coord next = new Coord(current.x + dirX[dir] * 2, current.y + dirY[dir] * 2);
			Maze[next.x, next.y] = 0;
			stack.Push(next);
		}
	}

	// Breaks up to 'count' walls that stand between two roads, so the maze gets loops (extra roads)
	protected void MakeExtraRoad(int count)
	{
		if (Maze == null || count <= 0)
		{
			return;
		}

		List<Coord> candidates = new List<Coord>();
		for (int x = 1; x < width - 1; x++)
		{
			for (int y = 1; y < height - 1; y++)
			{
				if (Maze[x, y] != 1)
				{
					continue;
				}

				bool horizontal = Maze[x - 1, y] == 0 && Maze[x + 1, y] == 0 && Maze[x, y - 1] == 1 && Maze[x, y + 1] == 1;
				bool vertical = Maze[x, y - 1] == 0 && Maze[x, y + 1] == 0 && Maze[x - 1, y] == 1 && Maze[x + 1, y] == 1;
				if (horizontal || vertical)
				{
					candidates.Add(new Coord(x, y));
				}
			}
		}

		for (int i = 0; i < count && i < candidates.Count; i++)
		{
			int pick = pseudoRandom.Next(i, candidates.Count);
			Coord wall = candidates[pick];
			candidates[pick] = candidates[i];
			candidates[i] = wall;

			Maze[wall.x, wall.y] = 0;
		}
	}

	// Is the tile a road that can be reached from the start room (1, 1)?
	protected bool IsConnectedRoad(Vector2 position)
	{
		int targetX = (int)position.x;
		int targetY = (int)position.y;

		if (Maze == null || !IsInside(targetX, targetY) || Maze[targetX, targetY] != 0 || !IsInside(1, 1) || Maze[1, 1] != 0)
		{
			return false;
		}

		bool[,] visited = new bool[width, height];
		Queue<Coord> queue = new Queue<Coord>();
		visited[1, 1] = true;
		queue.Enqueue(new Coord(1, 1));

		while (queue.Count > 0)
		{
			Coord current = queue.Dequeue();
			if (current.x == targetX && current.y == targetY)
			{
				return true;
			}

			for (int d = 0; d < 4; d++)
			{
				int nx = current.x + dirX[d];
				int ny = current.y + dirY[d];
				if (IsInside(nx, ny) && !visited[nx, ny] && Maze[nx, ny] == 0)
				{
					visited[nx, ny] = true;
					queue.Enqueue(new Coord(nx, ny));
				}
			}
		}

		return false;
	}

	bool IsInside(int x, int y)
	{
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	// Rooms stand on odd coordinates inside the border wall
	bool IsRoom(int x, int y)
	{
		return x >= 1 && y >= 1 && x < width - 1 && y < height - 1 && x % 2 == 1 && y % 2 == 1;
	}
}
