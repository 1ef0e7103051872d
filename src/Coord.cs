// 미로(맵)의 타일 좌표
public struct Coord
{
	public int x;
	public int y;

	/// <summary>
	/// Coord is a value type, so assigning it copies x and y.
	/// </summary>
	public Coord(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
