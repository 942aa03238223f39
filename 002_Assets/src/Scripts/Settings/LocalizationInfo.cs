using System;

/// <summary>
/// Serializable so Unity can store it; every field starts as an empty string, not null.
/// </summary>
[Serializable]
public class LocalizationInfo
{
    public string fileName = string.Empty; // Ex: "English.txt", English.loc".
    public string languageCode = string.Empty; // Ex: "English".
    public string version = string.Empty;
    public string name = string.Empty; // Ex: Portuguese (Português)?
    public string changeLanguageQuestion = string.Empty;
}
