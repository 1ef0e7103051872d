/*
 * Serializable asset holding player settings: language, camera projection mode and sizes, and
 * music, sound and vibration toggles.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class ConfigData : ScriptableObject 
{
    public string language;
    public float camOrthographicSize;
    public float camFieldOfView;
    public bool isOrthographic;
    public bool isMusicOn;
    public bool isSoundOn;
    public bool isVibrateOn;
}
