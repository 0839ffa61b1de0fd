/// <summary>
/// Environment kinds, with None as the default value.
/// </summary>
public enum EnvironmentType
{
    None,
    Forest
}
