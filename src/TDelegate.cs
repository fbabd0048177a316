/// <summary>
/// The listener methods that WeakDelegate and EventManager carry.
/// </summary>
public delegate void TDelegate();

public delegate void TDelegate<T>(T argument);
