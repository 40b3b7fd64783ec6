/*
 * Subclass of BaseTab that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TabStatistics : BaseTab
{
}
