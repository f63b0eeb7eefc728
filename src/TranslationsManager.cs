/*
 * Lazily created single access point to the I2 LanguageSource loaded from the Resources asset
 * I2Languages on first use of Instance. Lookups, language removal and the language list all go to
 * that source.
 */
using System.Collections.Generic;
using UnityEngine;

public class TranslationsManager
{
    private static TranslationsManager instance;

    private TranslationsManager()
    {
        localizationSource = Resources.Load<I2.Loc.LanguageSource>("I2Languages");
    }

    I2.Loc.LanguageSource localizationSource;

    public static TranslationsManager Instance
    {
        get
        {
            if (instance == null) instance = new TranslationsManager();
            return instance;
        }
    }

    public string GetTranslationWithFullId(string id)
    {
        return localizationSource.GetTermTranslation(id);
    }

    public string GetTranslationWithCategoryAndId(string category, string id)
    {
        // Full ids are the category and id joined by a slash: ("Menu", "Play") looks up Menu/Play.
        return GetTranslationWithFullId(category + "/" + id);
    }

    public void RemoveLanguage(string languageName)
    {
        localizationSource.RemoveLanguage(languageName);
    }

    public List<string> Languages
    {
        get
        {
            return localizationSource.GetLanguages();
        }
    }
}
