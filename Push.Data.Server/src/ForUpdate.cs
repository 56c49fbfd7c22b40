namespace Push.Data.Server
{
    /// <summary>
    /// Members are declared in the order Yes, Auto, Never, so Yes is zero and becomes the value of
    /// an uninitialized ForUpdate.
    /// </summary>
    public enum ForUpdate
    {
        /// <summary>
        /// Выполнить мягкую блокировку записи на уровне приложения.
        /// </summary>
        Yes,

        /// <summary>
        /// Выбирает <see cref="ForUpdate.Yes"/> для RDBMS и <see cref="ForUpdate.Never"/> для NoSQL без поддержки блокировок.
        /// </summary>
        Auto,

        /// <summary>
        /// Выборка без блокировок записи.<br/>
        /// Используй этот вариант для выбора записи при использовании метода класса объекта.
        /// </summary>
        Never
    }
}
