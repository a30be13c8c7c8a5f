/// <summary>
/// Which button prompts the game shows: the keyboard's, or those of the pad chosen in the options
/// (ControllerDisplayType). The last player to connect decides keyboard or pad; ButtonPromptDisplays
/// follow every change.
/// </summary>
public static class ButtonPromptDictionary
{
    public delegate void DisplayTypeChanged();
    public static event DisplayTypeChanged OnDisplayTypeChanged;

    /// <summary>The pad whose prompts are shown while not on the keyboard.</summary>
    public static ControllerDisplayType controllerType { get; private set; }

    public static bool showKeyboard { get; private set; }

    public static void SetControllerType(ControllerDisplayType type)
    {
        controllerType = type;
        Changed();
    }

    public static void SetDisplayTypeToKeyboard()
    {
        showKeyboard = true;
        Changed();
    }

    public static void SetDisplayTypeToController()
    {
        showKeyboard = false;
        Changed();
    }

    static void Changed()
    {
        if (OnDisplayTypeChanged != null)
            OnDisplayTypeChanged();
    }
}
