/*
 * Holds a locale string that defaults to the name of Unity's detected system language, for example
 * "English".
 */
using UnityEngine;

namespace FullMetalMonsters.Localization
{
  class SavedLanguage
  {
    public string Locale;

    public SavedLanguage()
    {
      Locale = GetSystemLocale();
    }

    public static string GetSystemLocale() => Application.systemLanguage.ToString();
  }
}
