/*
 * Test behaviour that serializes a filled CloudData to JSON with LitJson, shows the text, then
 * applies that stored string back.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class TestJson : MonoBehaviour 
{
    public Text messageText;

    string jsonResult;
    JsonData jsonData;
    CloudData cloudData = new CloudData();

    public void OnTestButtonClick()
    {
        cloudData.MakeData();

        jsonData = JsonMapper.ToJson(cloudData);
        jsonResult = jsonData.ToString();
        messageText.text = jsonResult;
    }

    public void OnMakeButtonClick()
    {
        cloudData.ApplyData(jsonResult);
    }
}
