/*
 * Adds nothing of its own; all behaviour comes from DBBuyMessageBox.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuyUserIconMessageBox : DBBuyMessageBox
{
}
