/*
 * A tab type with no members of its own; its behaviour comes from BaseTab.
 */
using UnityEngine;

public class TabAchievements : BaseTab {
}
