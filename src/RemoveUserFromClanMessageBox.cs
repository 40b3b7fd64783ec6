/*
 * A message box subtype that only adds a user id, held obscured.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RemoveUserFromClanMessageBox : MessageBox
{
    public ObscuredString userId = string.Empty;
}
