/*
 * Groups quest bots; Quest.Init walks each group's enemies array.
 */
using UnityEngine;

public class QuestBotGroup : MonoBehaviour
{
	public QuestBot[] enemies;
}
