/// <summary>
/// Declares two weapon calls, one taking a float counter and one without arguments.
/// </summary>
public interface Weapon {
    void item_active(float activeCounter);
    void item_use();
}
