// Stand-in for I2 Localization: LanguageSource (the I2Languages asset: {"mLanguages":[names], "mTerms":[{"Term":..., "Languages":[one text per language]}]}), LocalizationManager and Localize.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages = new string[0];
    }

    public class LanguageSource : ScriptableObject
    {
        public string[] mLanguages = new string[0];
        public TermData[] mTerms = new TermData[0];

        public List<string> GetLanguages() { return new List<string>(mLanguages ?? new string[0]); }

        public TermData GetTermData(string term)
        {
            return mTerms == null ? null : Array.Find(mTerms, t => t != null && t.Term == term);
        }

        /// <summary>The term in the current language, else in the first language, else the term itself.</summary>
        public string GetTermTranslation(string term)
        {
            var data = GetTermData(term);
            if (data == null || data.Languages == null) return term;
            int i = GetLanguages().IndexOf(LocalizationManager.CurrentLanguage);
            if (i >= 0 && i < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[i])) return data.Languages[i];
            return data.Languages.Length > 0 && !string.IsNullOrEmpty(data.Languages[0]) ? data.Languages[0] : term;
        }

        public void RemoveLanguage(string languageName)
        {
            var languages = GetLanguages();
            int i = languages.IndexOf(languageName);
            if (i < 0) return;
            languages.RemoveAt(i);
            mLanguages = languages.ToArray();
            foreach (var t in mTerms ?? new TermData[0])
            {
                if (t == null || t.Languages == null || i >= t.Languages.Length) continue;
                var texts = new List<string>(t.Languages);
                texts.RemoveAt(i);
                t.Languages = texts.ToArray();
            }
        }
    }

    public static class LocalizationManager
    {
        static List<LanguageSource> sources;
        static string currentLanguage;
        internal static readonly List<Localize> Active = new List<Localize>();

        public static event Action OnLocalizeEvent;

        internal static void Reset()
        {
            sources = null;
            currentLanguage = null;
            OnLocalizeEvent = null;
            Active.Clear();
        }

        /// <summary>Loaded from Resources "I2Languages" on first use; an empty source when the asset is missing.</summary>
        public static List<LanguageSource> Sources
        {
            get
            {
                if (sources == null)
                {
                    var source = Resources.Load<LanguageSource>("I2Languages");
                    sources = new List<LanguageSource> { source != null ? source : ScriptableObject.CreateInstance<LanguageSource>() };
                }
                return sources;
            }
        }

        public static List<string> GetAllLanguages()
        {
            var all = new List<string>();
            foreach (var s in Sources)
                foreach (var l in s.GetLanguages())
                    if (!all.Contains(l)) all.Add(l);
            return all;
        }

        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage == null)
                {
                    var all = GetAllLanguages();
                    currentLanguage = all.Count > 0 ? all[0] : string.Empty;
                }
                return currentLanguage;
            }
            set
            {
                if (value == currentLanguage || !GetAllLanguages().Contains(value)) return;
                currentLanguage = value;
                LocalizeAll();
            }
        }

        public static void LocalizeAll()
        {
            foreach (var l in Active.ToArray()) l.OnLocalize();
            if (OnLocalizeEvent != null) OnLocalizeEvent();
        }

        public static string GetTermTranslation(string term)
        {
            foreach (var s in Sources)
                if (s.GetTermData(term) != null) return s.GetTermTranslation(term);
            return term;
        }

        public static string GetTranslation(string term) { return GetTermTranslation(term); }
    }

    public class Localize : MonoBehaviour
    {
        public string Term = string.Empty;

        void OnEnable()
        {
            if (!LocalizationManager.Active.Contains(this)) LocalizationManager.Active.Add(this);
            OnLocalize();
        }

        void OnDisable() { LocalizationManager.Active.Remove(this); }

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        /// <summary>Sets the UILabel on this object to Term in the current language.</summary>
        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(Term)) return;
            // Only a UILabel target is updated; I2's own Localize also drives other targets, such
            // as Unity UI Text and TextMesh.
            var label = GetComponent<UILabel>();
            if (label != null) label.text = LocalizationManager.GetTermTranslation(Term);
        }
    }
}
