using UnityEngine;

/// <summary>
/// Adds no members, so all behaviour comes from MessageBox.
/// </summary>
public class CloseClanMessageBox : MessageBox
{
    
}
