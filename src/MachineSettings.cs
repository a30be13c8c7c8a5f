/// <summary>
/// The machine tab of the cabinet's operator settings. A value type, so edits must go through the
/// static field on ArcadeBackendSettings to stick.
/// </summary>
public struct MachineSettings
{
    /// <summary>
    /// 0 to 10; the audio channels get a tenth of it.
    /// </summary>
    public int volume;
    public bool freePlay;
    public OutOfTicketsHandlingMethod outOfTicketsHandling;
    public int creditsPerGame;
    public ArcadePaymentType paymentType;
    public bool ticketsOut;
    public bool allowPlayersToContinueAfterTicketError;
    public bool attractModeMusic;
}
