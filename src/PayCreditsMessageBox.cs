/*
 * Adds no members; all drawing and behaviour come from MessageBox.
 */
using UnityEngine;

public class PayCreditsMessageBox : MessageBox
{
}
