// Kinds of handbook; the names match HandbookData.type. Nil asks JBXmlReader.ReadHandbook for every kind.
public enum HandbookType
{
    Weapon,
    Armor,
    Nil
}
