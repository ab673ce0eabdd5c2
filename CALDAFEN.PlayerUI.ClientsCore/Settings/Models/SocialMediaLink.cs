namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class SocialMediaLink
{
    /// <summary>
    /// Facebook, Instagram, Linkedin, Mail, Messenger, WhatsApp or X.
    /// </summary>
    public string Type { get; set; } = "";
    public string Link { get; set; } = "";
    public string Title { get; set; } = "";
}
