/// <summary>
/// Scenery piece kinds, ground or wall, with None as the default.
/// </summary>
public enum SceneryType
{
    None,
    Ground,
    Wall
}
