using UnityEngine;

/// <summary>
/// 화성 지도: 지구 지도(WorldMapPanel)와 같고, 화성(Planet 1)의 광산만 보여준다.
/// </summary>
public class MarsMapPanel : WorldMapPanel
{
    private void Awake()
    {
        planet = 1;
    }
}
