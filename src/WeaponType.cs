// Type of JBPlayerLogic's unused curWeaponType field; no value is ever named.
public enum WeaponType
{
}
