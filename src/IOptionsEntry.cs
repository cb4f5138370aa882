/// <summary>
/// Contract whose implementers provide GetPref and ApplyPref; no call order is enforced here.
/// </summary>
public interface IOptionsEntry {
    void GetPref();
    void ApplyPref();
}
