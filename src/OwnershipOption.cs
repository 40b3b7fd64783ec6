/// <summary>
/// Three ownership options: fixed, takeover or request.
/// </summary>
public enum OwnershipOption
{
    Fixed, Takeover, Request
}
