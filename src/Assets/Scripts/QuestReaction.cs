/*
 * Reaction that plays a message sound, then shows the QuestPanel entry for quester.
 */
using UnityEngine;

public class QuestReaction : Reaction
{
	public string quester;

	protected override void ImmediateReaction(GameObject targetObject)
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.MESSAGE_POP);
		FindObjectOfType<QuestPanel>().ShowQuest(quester);
	}
}
