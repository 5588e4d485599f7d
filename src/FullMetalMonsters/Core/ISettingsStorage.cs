using RSG;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Интерфейс для глобальной сущности, отвечающей за сохранения настроек между запусками приложения
    /// Для срабатывания необходимо вызывать метод Save
    /// </summary>
    public interface ISettingsStorage
    {
        /// <summary>
        /// Changes made through Set are persisted between launches only after this is called.
        /// </summary>
        void Save();

        /// <summary>
        /// Асинхронная загрузка сохраненных пользовательских настроек.
        /// </summary>
        IPromise Load();

        /// <summary>
        /// Removes one key.
        /// </summary>
        void Delete(string key);

        /// <summary>
        /// Removes every stored setting.
        /// </summary>
        void DeleteAll();

        bool Has(string key);

        /// <summary>
        /// The new() constraint lets this build a fresh instance of the requested type.
        /// </summary>
        TClass Get<TClass>(string key) where TClass: new();

        /// <summary>
        /// Each Set overload returns the value it was given, so it can be used inline in
        /// assignments.
        /// </summary>
        TClass Set<TClass>(string key, TClass value);

        /// <summary>
        /// Typed getters return the supplied default when the key is absent.
        /// </summary>
        float Get(string key, float defaultValue);

        float Set(string key, float value);

        /// <summary>
        /// This bool getter takes no default value.
        /// </summary>
        bool Get(string key);

        bool Set(string key, bool value);

        string Get(string key, string defaultValue);

        string Set(string key, string value);

        int Get(string key, int defaultValue);

        int Set(string key, int value);

        long Get(string key, long defaultValue);

        long Set(string key, long value);
    }
}
