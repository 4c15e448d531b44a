using Patterns.Portable.UI.UIController;

/// <summary>
/// Consent panel shown at boot; ProjectManager waits for Agreed before the menu loads. Agree is the
/// agree button's handler.
/// </summary>
public class PrivacyPolicyUIController : UIController
{
    public bool Agreed { get; private set; }

    public void Agree()
    {
        Agreed = true;
        SetActive(false);
    }
}
