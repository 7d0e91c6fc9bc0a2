/// <summary>
/// Delegate for a parameterless action with no return value, declared globally.
/// </summary>
public delegate void Task();
