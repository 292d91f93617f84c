using UnityEngine;

/// <summary>
/// Language of the device: 1 for Chinese, 0 for anything else.
/// </summary>
public static class LanguageManager
{
    public static int getLanguageType()
    {
        SystemLanguage language = Application.systemLanguage;
        if (language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            return 1;
        }
        return 0;
    }
}
