/// <summary>
/// A weapon item whose SleeveOnShot property always reports true.
/// </summary>
public class AdvancedWeapon : WeaponItem
{
    protected override bool SleeveOnShot { get { return true; } }
}
