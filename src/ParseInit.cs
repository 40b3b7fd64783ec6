/*
 * Copies the serialized app and net values into the Parse initializer's applicationID and
 * dotnetKey before the base Awake runs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Parse;

public class ParseInit : ParseInitializeBehaviour {

    public ObscuredString app = string.Empty;
    public ObscuredString net = string.Empty;

	public override void Awake () {
        applicationID = app;
        dotnetKey = net;
        base.Awake();
	}
}
