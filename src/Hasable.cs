// 드론, 드래곤 등의 보유 여부 (DroneData.hasDrone, DragonData.hasDragon 값: 0 또는 1)
public enum Hasable
{
	None,
	Own
}
