/// <summary>
/// Adds no members, so it behaves like DBBuyMessageBox and starts buying its item as soon as it
/// opens.
/// </summary>
public class CreateClanMessageBox : DBBuyMessageBox {
}
