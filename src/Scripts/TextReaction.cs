/*
 * Reaction that translates its key once in Init and, on each React, plays the MESSAGE_POP sound
 * and displays that cached message, so Init must come first.
 */
using UnityEngine;

public class TextReaction : Reaction
{
	public string translator;
	public bool isPlayerSpeech;
	private string message;

	protected override void SpecificInit()
	{
		message = DataManager.Instance.GetTranslation(translator);
	}

	protected override void ImmediateReaction(GameObject targetObject)
	{
        SoundManager.Instance.EfxEnviroment(EnviromentClip.MESSAGE_POP);
        TextManager.Instance.DisplayMessage(message);
	}
}
