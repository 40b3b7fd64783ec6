/// <summary>
/// Adds no members, so it behaves exactly like MessageBox.
/// </summary>
public class CreateFightMessageBox : MessageBox {
}
