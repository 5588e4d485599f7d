/// <summary>
/// Surface kinds that pick a weapon's hit sound.
/// </summary>
public enum MaterialType
{
    Tissue,
    Metal
}
