namespace MvvmExtension
{
    /// <summary>A view model's call to its view.</summary>
    public delegate void Notification();

    public delegate void Notification<T>(T arg);

    /// <summary>A view model's call to its view that answers.</summary>
    public delegate TResult Notification<TResult, T>(T arg);
}
