/// <summary>
/// A callback type taking no arguments and returning nothing, for screen events.
/// </summary>
public delegate void UIScreenEventHandler();
