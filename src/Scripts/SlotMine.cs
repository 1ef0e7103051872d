/*
 * Labels a mine-floor button with the translated scene name for the player's current mine type, a
 * one-based floor number and the translated word for floor, then shows the given sprite.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SlotMine : MonoBehaviour
{
    public Text alias;
    public Image image;
    [HideInInspector]
    public DataSheetMine.Param mineData;

    private StringBuilder stringBuilder = new StringBuilder();

    public void SetMineData(DataSheetMine.Param data, Sprite img, bool isCleared)
    {
        mineData = data;

        // The displayed number is Floor plus one, so Floor 0 shows as 1.
        int floorPlusOne = data.Floor + 1;

        // Empties the builder, which is reused across calls.
        stringBuilder.Length = 0;
        stringBuilder.Append(DataManager.Instance.GetTranslation(DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.mineType)));
        stringBuilder.Append(" ");
        stringBuilder.Append(floorPlusOne.ToString());
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("Floor"));

        alias.text = stringBuilder.ToString();
        image.sprite = img;
    }
}
