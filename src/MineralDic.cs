/*
 * Holds a mineral name and writes a given alias into a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineralDic : MonoBehaviour
{
	public string mineralName;
	public Text mineralAlias;

	public void SetMineralAlias(string alias)
	{
		mineralAlias.text = alias;
	}
}
