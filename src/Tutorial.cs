/// <summary>
/// The first-run tutorial steps, in the order Player walks through them.
/// </summary>
public enum Tutorial
{
    None,
    Pan,
    Stand,
    Fire,
    Crouch,
    Reload,
    Zoom,
    GunSwitch,
    Grennade,
    MoveNext,
    MoveBack,
    Precision
}
