/// <summary>
/// One step of a ListView spring-back; returns true while the spring still runs.
/// </summary>
public delegate bool SpringAction();

/// <summary>
/// The axes a ListView scrolls along.
/// </summary>
public enum ListViewScrollingMode
{
    None,
    Vertical,
    Horizontal,
    Both,
}
