/*
 * Fills a mine floor panel with the entry cost, a title built from the current mine and floor, and
 * comma-separated lists of minerals and enemies. The enter button is enabled for a free floor or
 * when the player's coin covers the price.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerMine : MonoBehaviour
{
	public Text alias;
	public Text enterancePrice;
	public Text minerals;
	public Text enemies;
	public Button enterButton;

	private StringBuilder stringBuilder = new StringBuilder();

	public void ShowMine(DataSheetMine.Param data)
	{
		if (data.EnterPrice == 0)
		{
			enterButton.interactable = true;
			enterancePrice.text = DataManager.Instance.GetTranslation("Free");
		}
		else
		{
			enterancePrice.text = Services.GetCommaString(data.EnterPrice);
			if (DataManager.Instance.playerData.coin >= data.EnterPrice)
			{
				enterButton.interactable = true;
			}
			else
			{
				enterButton.interactable = false;
			}
		}
        stringBuilder.Length = 0;
		stringBuilder.Append(DataManager.Instance.GetTranslation(DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.mineType)));
        stringBuilder.Append(" ");
        // Floors are stored from 0 and shown from 1, so Floor 0 displays as 1.
        stringBuilder.Append((data.Floor + 1));
        stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("Floor"));
		alias.text = stringBuilder.ToString();
		if (data.MaxMinerals > 0)
		{
			// Minerals are space-separated item keys, each shown as its item alias; the list is
			// blank when MaxMinerals is 0 or less.
			string[] mineralsArray = data.Minerals.Split(' ');

            stringBuilder.Length = 0;
            for (int i = 0; i < mineralsArray.Length; ++i)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(DataManager.Instance.GetItemData(mineralsArray[i]).itemAlias);
            }
            minerals.text = stringBuilder.ToString();
        }
        else
		{
			minerals.text = string.Empty;
		}
        // Enemy keys are translated directly rather than looked up as items.
        string[] enemiesArray = data.Enemies.Split(' ');
        stringBuilder.Length = 0;
        for (int i = 0; i < enemiesArray.Length; ++i)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(", ");
            }
            stringBuilder.Append(DataManager.Instance.GetTranslation(enemiesArray[i]));
        }
        enemies.text = stringBuilder.ToString();
    }
}
